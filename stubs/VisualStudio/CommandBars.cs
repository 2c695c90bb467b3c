// Stand-in for Visual Studio (not part of Assemblur): the menu bar of an English Visual Studio, its menus and their items.
// Members the add-in does not call throw NotImplementedException.
using System;
using System.Collections;
using Microsoft.VisualStudio.CommandBars;

namespace VisualStudio.StandIn
{
    public class MenuBars : CommandBars
    {
        readonly ArrayList bars = new ArrayList();

        public MenuBars()
        {
            Menu menuBar = new Menu("MenuBar");
            bars.Add(menuBar);
            foreach (string name in new string[] { "File", "Edit", "View", "Project", "Build", "Debug", "Tools", "Window", "Help" })
            {
                Menu menu = new Menu(name);
                bars.Add(menu);
                menuBar.Insert(menuBar.Controls.Count + 1, new MenuItem(name, menu));
            }
        }

        public CommandBar this[object Index]
        {
            get
            {
                foreach (Menu bar in bars)
                {
                    if (bar.Name == (string) Index)
                    {
                        return bar;
                    }
                }
                throw new ArgumentException("No command bar is named " + Index + ".");
            }
        }
        public event _CommandBarsEvents_OnUpdateEventHandler OnUpdate;
        public object Application { get => throw new NotImplementedException(); }
        public int Creator { get => throw new NotImplementedException(); }
        public IEnumerator GetEnumerator() => throw new NotImplementedException();
        public CommandBarControl ActionControl { get => throw new NotImplementedException(); }
        public CommandBar ActiveMenuBar { get => throw new NotImplementedException(); }
        public int Count { get => throw new NotImplementedException(); }
        public bool DisplayTooltips { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool DisplayKeysInTooltips { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool LargeButtons { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public MsoMenuAnimation MenuAnimationStyle { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public object Parent { get => throw new NotImplementedException(); }
        public bool AdaptiveMenus { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool DisplayFonts { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool DisableCustomize { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool DisableAskAQuestionDropdown { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary) => throw new NotImplementedException();
        public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible) => throw new NotImplementedException();
        public void ReleaseFocus() => throw new NotImplementedException();
        public int get_IdsString(int ids, out string pbstrName) => throw new NotImplementedException();
        public int get_TmcGetName(int tmc, out string pbstrName) => throw new NotImplementedException();
        public CommandBarControls FindControls(object Type, object Id, object Tag, object Visible) => throw new NotImplementedException();
        public CommandBar AddEx(object TbidOrName, object Position, object MenuBar, object Temporary, object TbtrProtection) => throw new NotImplementedException();
    }

    // What a menu and a menu item share.
    public abstract class MenuPart
    {
        public object accParent { get => throw new NotImplementedException(); }
        public int accChildCount { get => throw new NotImplementedException(); }
        public object get_accChild(object varChild) => throw new NotImplementedException();
        public string get_accName(object varChild) => throw new NotImplementedException();
        public void set_accName(object varChild, string pszName) => throw new NotImplementedException();
        public string get_accValue(object varChild) => throw new NotImplementedException();
        public void set_accValue(object varChild, string pszValue) => throw new NotImplementedException();
        public string get_accDescription(object varChild) => throw new NotImplementedException();
        public object get_accRole(object varChild) => throw new NotImplementedException();
        public object get_accState(object varChild) => throw new NotImplementedException();
        public string get_accHelp(object varChild) => throw new NotImplementedException();
        public int get_accHelpTopic(out string pszHelpFile, object varChild) => throw new NotImplementedException();
        public string get_accKeyboardShortcut(object varChild) => throw new NotImplementedException();
        public object accFocus { get => throw new NotImplementedException(); }
        public object accSelection { get => throw new NotImplementedException(); }
        public string get_accDefaultAction(object varChild) => throw new NotImplementedException();
        public object Application { get => throw new NotImplementedException(); }
        public int Creator { get => throw new NotImplementedException(); }
        public bool BuiltIn { get => throw new NotImplementedException(); }
        public bool Enabled { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int Height { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int Index { get => throw new NotImplementedException(); }
        public int InstanceId { get => throw new NotImplementedException(); }
        public bool Visible { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int Width { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int Id { get => throw new NotImplementedException(); }
        public void accSelect(int flagsSelect, object varChild) => throw new NotImplementedException();
        public void accLocation(out int pxLeft, out int pyTop, out int pcxWidth, out int pcyHeight, object varChild) => throw new NotImplementedException();
        public object accNavigate(int navDir, object varStart) => throw new NotImplementedException();
        public object accHitTest(int xLeft, int yTop) => throw new NotImplementedException();
        public void accDoDefaultAction(object varChild) => throw new NotImplementedException();
        public void Reset() => throw new NotImplementedException();
    }

    public class Menu : MenuPart, CommandBar
    {
        readonly MenuControls controls = new MenuControls();

        public Menu(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public CommandBarControls Controls => controls;

        internal void Insert(int position, MenuItem item)
        {
            controls.items.Insert(Math.Min(Math.Max(position, 1), controls.items.Count + 1) - 1, item);
        }
        public string Context { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int Left { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string NameLocal { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public object Parent { get => throw new NotImplementedException(); }
        public MsoBarPosition Position { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int RowIndex { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public MsoBarProtection Protection { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int Top { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public MsoBarType Type { get => throw new NotImplementedException(); }
        public bool AdaptiveMenu { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public void Delete() => throw new NotImplementedException();
        public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive) => throw new NotImplementedException();
        public void ShowPopup(object x, object y) => throw new NotImplementedException();
    }

    public class MenuControls : CommandBarControls
    {
        internal readonly ArrayList items = new ArrayList();

        public CommandBarControl this[object Index]
        {
            get
            {
                if (Index is int)
                {
                    return (CommandBarControl) items[(int) Index - 1];
                }
                foreach (MenuItem item in items)
                {
                    if (item.Caption == (string) Index)
                    {
                        return item;
                    }
                }
                throw new ArgumentException("No control is captioned " + Index + ".");
            }
        }

        public int Count => items.Count;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
        public object Application { get => throw new NotImplementedException(); }
        public int Creator { get => throw new NotImplementedException(); }
        public CommandBar Parent { get => throw new NotImplementedException(); }
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary) => throw new NotImplementedException();
    }

    // A menu item: a popup when it opens a menu, a button when it runs a command.
    public class MenuItem : MenuPart, CommandBarPopup, CommandBarButton
    {
        readonly NamedCommand command;

        public MenuItem(string caption, Menu menu)
        {
            Caption = caption;
            CommandBar = menu;
        }

        public MenuItem(string caption, NamedCommand command)
        {
            Caption = caption;
            this.command = command;
        }

        public string Caption { get; set; }
        public CommandBar CommandBar { get; }

        public void Execute()
        {
            if (command != null)
            {
                command.Execute();
            }
        }
        public bool BeginGroup { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public object Control { get => throw new NotImplementedException(); }
        public string DescriptionText { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int HelpContextId { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string HelpFile { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int Left { get => throw new NotImplementedException(); }
        public MsoControlOLEUsage OLEUsage { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string OnAction { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public CommandBar Parent { get => throw new NotImplementedException(); }
        public string Parameter { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int Priority { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string Tag { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string TooltipText { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int Top { get => throw new NotImplementedException(); }
        public MsoControlType Type { get => throw new NotImplementedException(); }
        public bool IsPriorityDropped { get => throw new NotImplementedException(); }
        public CommandBarControls Controls { get => throw new NotImplementedException(); }
        public MsoOLEMenuGroup OLEMenuGroup { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public CommandBarControl Copy(object Bar, object Before) => throw new NotImplementedException();
        public void Delete(object Temporary) => throw new NotImplementedException();
        public CommandBarControl Move(object Bar, object Before) => throw new NotImplementedException();
        public void SetFocus() => throw new NotImplementedException();
        public void Reserved1() => throw new NotImplementedException();
        public void Reserved2() => throw new NotImplementedException();
        public void Reserved3() => throw new NotImplementedException();
        public void Reserved4() => throw new NotImplementedException();
        public void Reserved5() => throw new NotImplementedException();
        public void Reserved6() => throw new NotImplementedException();
        public void Reserved7() => throw new NotImplementedException();
        public bool BuiltInFace { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int FaceId { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string ShortcutText { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public MsoButtonState State { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public MsoButtonStyle Style { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public MsoCommandBarButtonHyperlinkType HyperlinkType { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public stdole.StdPicture Picture { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public stdole.StdPicture Mask { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public void CopyFace() => throw new NotImplementedException();
        public void PasteFace() => throw new NotImplementedException();
        public event _CommandBarButtonEvents_ClickEventHandler Click;
    }
}
