/*
 * Bundles, as public fields of a value type, one command bar entry's display settings with its
 * parent bar, command and control; copies still share those referenced objects.
 */
using System;
using Microsoft.VisualStudio.CommandBars;

using EnvDTE;
using EnvDTE80;
using VSLangProj;

using BrilaZo.Resources.Localization;
using BrilaZo.Resources.Logging;

public struct CommandBarItemInfo
{
    #pragma warning disable 169

    public string Caption;
    public string ImageName;
    public string Description;
    public int Position;
    public bool IsEnabled;
    public CommandBar ParentBar;
    public int Index;
    public bool IsBeginGroup;
    public string Shortcut;
    public Command CommandItem;
    public CommandBarControl Control;
}
