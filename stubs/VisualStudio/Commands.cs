// Stand-in for Visual Studio (not part of Assemblur): add-in entries and named commands. A command that a menu item
// runs asks its add-in's IDTCommandTarget for its status and executes it, as Visual Studio does.
// Members the add-in does not call throw NotImplementedException.
using System;
using System.Collections;
using EnvDTE;
using EnvDTE80;

namespace VisualStudio.StandIn
{
    public class AddInEntry : AddIn
    {
        public AddInEntry(string progId)
        {
            ProgID = progId;
        }

        public string ProgID { get; }
        public object Object { get; set; }
        public string Description { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public AddIns Collection { get => throw new NotImplementedException(); }
        public string Guid { get => throw new NotImplementedException(); }
        public bool Connected { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public DTE DTE { get => throw new NotImplementedException(); }
        public string Name { get => throw new NotImplementedException(); }
        public string SatelliteDllPath { get => throw new NotImplementedException(); }
        public void Remove() => throw new NotImplementedException();
    }

    public class CommandTable : Commands2
    {
        readonly Hashtable commands = new Hashtable();

        public Command AddNamedCommand2(AddIn AddInInstance, string Name, string ButtonText, string Tooltip, bool MSOButton, object Bitmap, ref object[] ContextUIGUIDs, int vsCommandStatusValue, int CommandStyleFlags, vsCommandControlType ControlType)
        {
            string fullName = AddInInstance.ProgID + "." + Name;
            if (commands.ContainsKey(fullName))
            {
                throw new ArgumentException("A command named " + fullName + " exists already.");
            }
            NamedCommand command = new NamedCommand(AddInInstance, fullName, ButtonText);
            commands[fullName] = command;
            return command;
        }
        public DTE DTE { get => throw new NotImplementedException(); }
        public DTE Parent { get => throw new NotImplementedException(); }
        public int Count { get => throw new NotImplementedException(); }
        public void Add(string Guid, int ID, ref object Control) => throw new NotImplementedException();
        public void Raise(string Guid, int ID, ref object CustomIn, ref object CustomOut) => throw new NotImplementedException();
        public void CommandInfo(object CommandBarControl, out string Guid, out int ID) => throw new NotImplementedException();
        public Command Item(object index, int ID) => throw new NotImplementedException();
        public IEnumerator GetEnumerator() => throw new NotImplementedException();
        public Command AddNamedCommand(AddIn AddInInstance, string Name, string ButtonText, string Tooltip, bool MSOButton, int Bitmap, ref object[] ContextUIGUIDs, int vsCommandDisabledFlagsValue) => throw new NotImplementedException();
        public object AddCommandBar(string Name, vsCommandBarType Type, object CommandBarParent, int Position) => throw new NotImplementedException();
        public void RemoveCommandBar(object CommandBar) => throw new NotImplementedException();
        public void UpdateCommandUI(bool PerformImmediately) => throw new NotImplementedException();
    }

    public class NamedCommand : Command
    {
        readonly AddIn addIn;
        readonly string buttonText;

        public NamedCommand(AddIn addIn, string name, string buttonText)
        {
            this.addIn = addIn;
            this.buttonText = buttonText;
            Name = name;
        }

        public string Name { get; }

        public object AddControl(object Owner, int Position)
        {
            MenuItem item = new MenuItem(buttonText, this);
            ((Menu) Owner).Insert(Position, item);
            return item;
        }

        internal void Execute()
        {
            IDTCommandTarget target = (IDTCommandTarget) addIn.Object;
            vsCommandStatus status = vsCommandStatus.vsCommandStatusUnsupported;
            object text = null;
            target.QueryStatus(Name, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
            if ((status & vsCommandStatus.vsCommandStatusEnabled) != 0)
            {
                object varIn = null, varOut = null;
                bool handled = false;
                target.Exec(Name, vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
            }
        }
        public Commands Collection { get => throw new NotImplementedException(); }
        public DTE DTE { get => throw new NotImplementedException(); }
        public string Guid { get => throw new NotImplementedException(); }
        public int ID { get => throw new NotImplementedException(); }
        public bool IsAvailable { get => throw new NotImplementedException(); }
        public object Bindings { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string LocalizedName { get => throw new NotImplementedException(); }
        public void Delete() => throw new NotImplementedException();
    }
}
