// Stand-in of Outlook's object model, for running the add-in without Outlook: one store in
// memory, a root folder holding an Inbox, with only the members that the add-in and the host call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Extensibility {
    public enum ext_ConnectMode { ext_cm_AfterStartup, ext_cm_Startup }
    public enum ext_DisconnectMode { ext_dm_HostShutdown, ext_dm_UserClosed }

    public interface IDTExtensibility2 {
        void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom);
        void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom);
        void OnAddInsUpdate(ref Array custom);
        void OnStartupComplete(ref Array custom);
        void OnBeginShutdown(ref Array custom);
    }
}

namespace Microsoft.Office.Core {
    public interface IRibbonExtensibility { string GetCustomUI(string RibbonID); }
    /// <summary>
    /// Outlook's IRibbonControl also has Context and Tag; callbacks here can read only Id.
    /// </summary>
    public interface IRibbonControl { string Id { get; } }

    public enum MsoControlType { msoControlButton = 1 }
    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public class CommandBars : Dictionary<string, CommandBar> {
        public CommandBars() { Add("Standard", new CommandBar()); }
    }

    public class CommandBar {
        public CommandBarControls Controls = new CommandBarControls();
    }

    public class CommandBarControls : List<CommandBarControl> {
        // Every control made here is a button; nothing outlives a run here, so Temporary changes nothing.
        public CommandBarControl Add(object Type = null, object Id = null, object Parameter = null, object Before = null, object Temporary = null) {
            CommandBarButton button = new CommandBarButton { bar = this };
            base.Add(button);
            return button;
        }
    }

    public class CommandBarControl {
        public string Caption;
        internal CommandBarControls bar;
        public void Delete() { bar.Remove(this); }
    }

    public class CommandBarButton : CommandBarControl {
        public event _CommandBarButtonEvents_ClickEventHandler Click;
        public void Execute() {
            bool cancel = false;
            Click?.Invoke(this, ref cancel);
        }
    }
}

namespace Microsoft.Office.Interop.Outlook {
    public enum OlDefaultFolders { olFolderInbox = 6 }
    public delegate void ItemsEvents_ItemAddEventHandler(object Item);
    public delegate void ExplorerEvents_10_SelectionChangeEventHandler();

    public class Application {
        private NameSpace mapi = new NameSpace();
        private Explorer explorer = new Explorer();
        /// <summary>
        /// Type is ignored and the one namespace is always returned; Outlook supports only "MAPI"
        /// here.
        /// </summary>
        public NameSpace GetNamespace(string Type) { return mapi; }
        public Explorer ActiveExplorer() { return explorer; }
    }

    public class NameSpace {
        private MAPIFolder inbox = new MAPIFolder("Personal Folders", null).Folders.Add("Inbox", OlDefaultFolders.olFolderInbox);
        /// <summary>
        /// Whatever FolderType is asked for, this gives the Inbox, unlike Outlook, which returns
        /// the store's default folder of that kind.
        /// </summary>
        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType) { return inbox; }
    }

    public class MAPIFolder {
        public string Name, WebViewURL = "";
        public bool WebViewOn, WebViewAllowNavigation;
        public object Parent;
        public Folders Folders;
        public Items Items = new Items();
        public MAPIFolder(string name, MAPIFolder parent) { Name = name; Parent = parent; Folders = new Folders(this); }
    }

    public class Folders : List<MAPIFolder> {
        private MAPIFolder parent;
        public Folders(MAPIFolder parent) { this.parent = parent; }
        // By 1-based position or by name; where there is none, it throws, as Outlook does.
        public MAPIFolder this[object Index] => Index is int i ? base[i - 1] : this.First(f => f.Name == (string)Index);
        public MAPIFolder Add(string Name, object Type) {
            if (this.Any(f => f.Name == Name)) throw new COMException("Cannot create the folder " + Name + ": it is already there.");
            // Type is ignored here, while Outlook uses it to set what kind of items the new folder
            // holds.
            MAPIFolder folder = new MAPIFolder(Name, parent);
            Add(folder);
            return folder;
        }
        public void Remove(int Index) { RemoveAt(Index - 1); }
    }

    public class Items : List<object> {
        public event ItemsEvents_ItemAddEventHandler ItemAdd;
        internal void Arrive(object Item) { Add(Item); ItemAdd?.Invoke(Item); }
    }

    // Each kind of item has its own Move in Outlook; here they share one.
    public class OutlookItem {
        private Items folderItems;
        public object Move(MAPIFolder DestFldr) {
            folderItems?.Remove(this);
            folderItems = DestFldr.Items;
            folderItems.Arrive(this);
            return this;
        }
    }

    public class MailItem : OutlookItem { }
    public class MeetingItem : OutlookItem { }

    public class ContactItem { public string Email1Address; }

    public class Selection : List<object> {
        public new object this[int Index] => base[Index - 1];
    }

    public class Explorer {
        public MAPIFolder CurrentFolder;
        public Selection Selection = new Selection();
        public CommandBars CommandBars = new CommandBars();
        public event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
        public void SelectFolder(MAPIFolder Folder) { CurrentFolder = Folder; }
        public void AddToSelection(object Item) { Selection.Add(Item); SelectionChange?.Invoke(); }
        public void ClearSelection() { Selection.Clear(); SelectionChange?.Invoke(); }
    }
}
