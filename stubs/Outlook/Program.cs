// The host's part of the Outlook stand-in: does with the add-in what Outlook does with a
// registered add-in, then takes one user action a line from standard input (see README.md).
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Extensibility;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook {
    public class Program {
        private class RibbonControl : IRibbonControl { public string Id { get; set; } }

        public Application App = new Application();
        public IDTExtensibility2 AddIn;
        public XElement[] Controls;
        private bool unloaded;
        private Array custom = new object[0];

        public MAPIFolder Root => (MAPIFolder)App.GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderInbox).Parent;
        public Explorer Explorer => App.ActiveExplorer();

        public void Start(Assembly assembly) {
            // Outlook finds a COM add-in through its ProgID in the registry; here the given
            // assembly is searched for the first type whose ProgId attribute matches, and First
            // throws if there is none.
            AddIn = (IDTExtensibility2)Activator.CreateInstance(assembly.GetTypes().First(t => t.GetCustomAttribute<ProgIdAttribute>()?.Value == "LawdexOutlookAddin.Connect"));
            // No COMAddIn object is modelled, so the add-in gets none.
            AddIn.OnConnection(App, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            AddIn.OnStartupComplete(ref custom);
            Controls = XDocument.Parse(((IRibbonExtensibility)AddIn).GetCustomUI("Microsoft.Outlook.Explorer")).Descendants().Where(e => e.Attribute("getImage") != null).ToArray();
        }

        public object Call(string callback, string id) {
            return AddIn.GetType().GetMethod(callback).Invoke(AddIn, new object[] { new RibbonControl { Id = id } });
        }

        public MAPIFolder Folder(string path) {
            return path.Split('/').Aggregate(Root, (folder, name) => folder.Folders[name]);
        }

        public void Do(string action) {
            string[] words = action.Split(' ');
            if (words[0] == "click") {
                Call((string)Controls.First(c => (string)c.Attribute("id") == words[1]).Attribute("onAction"), words[1]);
            } else if (words[0] == "button") {
                Explorer.CommandBars["Standard"].Controls.OfType<CommandBarButton>().First(b => b.Caption == "Lawdex").Execute();
            } else if (words[0] == "mail" || words[0] == "meeting") {
                (words[0] == "mail" ? new MailItem() : (OutlookItem)new MeetingItem()).Move(Folder(words[1]));
            } else if (words[0] == "none" || words[0] == "contact") {
                Explorer.ClearSelection();
                if (words[0] == "contact") Explorer.AddToSelection(new ContactItem { Email1Address = words.ElementAtOrDefault(1) });
            } else if (words[0] == "unload") {
                AddIn.OnDisconnection(ext_DisconnectMode.ext_dm_UserClosed, ref custom);
                unloaded = true;
            }
        }

        public void Quit() {
            if (unloaded) return;
            AddIn.OnBeginShutdown(ref custom);
            AddIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        }

        private void Print(MAPIFolder folder, string indent) {
            Console.WriteLine($"{indent}{folder.Name}: {folder.Items.Count} items, {folder.WebViewURL} on={folder.WebViewOn} navigation={folder.WebViewAllowNavigation}");
            foreach (MAPIFolder child in folder.Folders) Print(child, indent + "  ");
        }

        private void Print(Action action) {
            try {
                action();
            } catch (Exception e) {
                Console.WriteLine("exception: " + (e.InnerException ?? e).Message);
            }
            Print(Root, "");
            Console.WriteLine("toolbar: " + string.Join(", ", Explorer.CommandBars["Standard"].Controls.Select(c => c.Caption)));
            Console.WriteLine("current folder: " + Explorer.CurrentFolder?.Name);
        }

        public static void Main(string[] args) {
            Program host = new Program();
            host.Start(Assembly.LoadFrom(args[0]));
            foreach (XElement control in host.Controls) {
                Bitmap image = (Bitmap)host.Call((string)control.Attribute("getImage"), (string)control.Attribute("id"));
                Console.WriteLine($"ribbon: {control.Attribute("id").Value} {control.Attribute("label")?.Value} image={image?.Size}");
            }
            host.Print(() => { });
            for (string action; (action = Console.ReadLine()) != null; ) host.Print(() => host.Do(action));
            host.Print(host.Quit);
        }
    }
}
