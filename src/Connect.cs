/*
 * Runs as an Outlook COM add-in that builds a "Lawdex" folder under the personal folder, with
 * Received, Sent and Search children, and shows plugin web pages inside them as folder web views.
 * Startup creates and maps the top folder, which also stores it in lawdexFolder, and then adds the
 * three children, each with its own pluginMode URL. Item-add handlers move new items into a
 * "Generated" subfolder of the matching Lawdex folder, so lawdexFolder must be set before they
 * fire. Shutdown clears the web view and removes the children, the Lawdex folder and the toolbar
 * button. A ribbon button and a command bar button both select the Lawdex folder.
 */
using System;
using Extensibility;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using System.Runtime.Versioning;
using System.Drawing;

namespace LawdexOutlookAddin {
    /// <summary>The object for implementing an Add-in.</summary>

    [ProgId("LawdexOutlookAddin.Connect")]
    [Guid("71D5B543-1F56-45B9-A08D-C10A5EB47CA2")]
    public partial class Connect : IDTExtensibility2, IRibbonExtensibility {
        #region Constants
        /// <summary>
        /// Each mode is appended to PLUGIN_PAGE as the value of the pluginMode query parameter.
        /// </summary>
        private const string PLUGINMODE_SENT = "SENT";
        private const string PLUGINMODE_RECEIVED = "RECEIVED";
        private const string PLUGINMODE_LOCKBOX = "LOCKBOX";
        private const string PLUGINMODE_SEARCH = "SEARCH";
        private const string PLUGIN_PAGE = "Forms/PluginCorrespondence.aspx?pluginMode=";
        private const string FOLDERTEXT_SEARCH = "Search";
        private const string FOLDERTEXT_SENT = "Sent";
        private const string FOLDERTEXT_RECEIVED = "Received";
        private const string FOLDERTEXT_GENERATED = "Generated";
        #endregion

        private Outlook.Application applicationObject;
        private object addInInstance;
        private Outlook.Explorer explorer;
        private Outlook.NameSpace outlookNS;
        private Microsoft.Office.Core.CommandBarButton lawdexEmailButton;

        /// <summary>
        /// lawdexFolder is only assigned in MapLawdexFolderWebView; every handler and the cleanup
        /// read it.
        /// </summary>
        private Outlook.MAPIFolder personalFolder, lawdexFolder;

        /// <summary>
        /// Relative URLs; for example, this one is
        /// "Forms/PluginCorrespondence.aspx?pluginMode=LOCKBOX".
        /// </summary>
        private string lawdexSdxLockbox = PLUGIN_PAGE + PLUGINMODE_LOCKBOX;
        private string lawdexSentFolderWebUrl = PLUGIN_PAGE + PLUGINMODE_SENT;
        private string lawdexReceivedFolderWebUrl = PLUGIN_PAGE + PLUGINMODE_RECEIVED;
        private string lawdexSdxSearchFolderWebUrl = PLUGIN_PAGE + PLUGINMODE_SEARCH;

        private string emailButtonText = "Lawdex";
        private string lawdexFolderText = "Lawdex";
        private string lawdexSdx = "";

        public Connect() { }

        /// <summary>
        /// On host shutdown the cleanup is not started from here; for any other disconnect mode the
        /// folders and button are removed before the application reference is dropped.
        /// </summary>
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom) 
        {
            if (disconnectMode != ext_DisconnectMode.ext_dm_HostShutdown) {
                OnBeginShutdown(ref custom);
            }
            applicationObject = null;
        }

        public void OnAddInsUpdate(ref System.Array custom) { }

        /// <summary>
        /// The order matters: MapLawdexFolderWebView looks the Lawdex folder up by name, so it must
        /// run after the folder is created, and it sets lawdexFolder before the child folders are
        /// added.
        /// </summary>
        public void OnStartupComplete(ref System.Array custom) 
        {            
            CreateChildOfPersonalFolder(lawdexFolderText);
            MapLawdexFolderWebView(this.lawdexSdxLockbox);
            CreateChildOfLawdexFolder(FOLDERTEXT_RECEIVED, this.lawdexReceivedFolderWebUrl);
            CreateChildOfLawdexFolder(FOLDERTEXT_SENT, this.lawdexSentFolderWebUrl);
            CreateChildOfLawdexFolder(FOLDERTEXT_SEARCH, this.lawdexSdxSearchFolderWebUrl);
        }

        public void OnBeginShutdown(ref System.Array custom)
        {
            cleanUpLawdexPluginComponents();
        }

        private void OnLawdexEmailButtonClick(Microsoft.Office.Core.CommandBarButton cmdBarbutton, ref bool cancel)
        {
            selectChildFolderOfPersonalFolder(lawdexFolderText);
        }

        public void lawdexEmailClick(IRibbonControl control)
        {
            selectChildFolderOfPersonalFolder(lawdexFolderText);
        }

        private void lawdexItems_ItemAdd(object Item) 
        {
            moveItemTo(Item, lawdexFolder);
        }

        /// <summary>
        /// The child folder is looked up by name on each call, so renaming or removing it makes
        /// this lookup fail.
        /// </summary>
        private void receivedItems_ItemAdd(object Item) 
        {
            moveItemTo(Item, lawdexFolder.Folders[FOLDERTEXT_RECEIVED]);
        }

        private void searchItems_ItemAdd(object Item) 
        {
            moveItemTo(Item, lawdexFolder.Folders[FOLDERTEXT_SEARCH]);
        }

        private void sentItems_ItemAdd(object Item) 
        {
            moveItemTo(Item, lawdexFolder.Folders[FOLDERTEXT_SENT]);
        }

        private void app_Quit() { }

        /// <summary>
        /// Any failure, such as a missing folder, is swallowed and the current selection stays as
        /// it was.
        /// </summary>
        private void selectChildFolderOfPersonalFolder(string childFolderName)
        {
            try {
                Outlook.MAPIFolder mapiFolder = personalFolder.Folders[childFolderName];
                explorer.SelectFolder(mapiFolder);
            }catch(Exception e) { }
        }

        private void mapWithSelectedContact()
        {
            try {
                Outlook.Selection outlookSelection = explorer.Selection;
                Outlook.ContactItem selectedContact;

                if (outlookSelection.Count == 1
                    && outlookSelection[1] is Outlook.ContactItem) {
                    selectedContact = outlookSelection[1] as Outlook.ContactItem;
                    MapLawdexFolderWebView(this.lawdexSdxLockbox + "&mailto=" + selectedContact.Email1Address.ToString());
                } else {
                    MapLawdexFolderWebView(this.lawdexSdxLockbox);
                }
            }catch(Exception ex) {
                System.Windows.Forms.MessageBox.Show("You have already selected this contact.", "Lawdex");
            }
        }

        #region Maping of Web View
        /// <summary>
        /// An empty URL leaves the folder as it is. The child lookup sits outside the try, so a
        /// missing child throws to the caller.
        /// </summary>
        private void MapLawdexChildFolderWebView(string childFolderName, string webUrl)
        {
            Outlook.MAPIFolder childFolder = lawdexFolder.Folders[childFolderName];
            try {
                if (!webUrl.Equals(string.Empty)) {
                    childFolder.WebViewURL = webUrl;
                    childFolder.WebViewOn = true;
                    childFolder.WebViewAllowNavigation = false;
                }
            }catch (Exception ex) { }
        }

        /// <summary>
        /// Besides setting the web view, this refreshes lawdexFolder from the personal folder, and
        /// the handlers then use that reference.
        /// </summary>
        private void MapLawdexFolderWebView(string webUrl)
        {
            try {
                if (!webUrl.Equals(string.Empty)) {
                    lawdexFolder = personalFolder.Folders[lawdexFolderText];
                    lawdexFolder.WebViewURL = webUrl;
                    lawdexFolder.WebViewOn = true;
                    lawdexFolder.WebViewAllowNavigation = false;
                }
            }catch(Exception e) { }
        }

        /// <summary>
        /// Unlike the mapping methods, this has no try, so any error reaches the caller.
        /// </summary>
        private void UnmapFolderWebviewOfLawdexChildFolder(string folderName)
        {
            Outlook.MAPIFolder childFolder = lawdexFolder.Folders[folderName];
            childFolder.WebViewURL = string.Empty;
            childFolder.WebViewOn = false;
            childFolder.WebViewAllowNavigation = false;
        }
        #endregion

        #region Clean Up Datas by Lawdex Plugin
        /// <summary>
        /// Folders collections are 1-based. The children are removed from index 3 down to 1, so no
        /// removal shifts an index that is still to be used.
        /// </summary>
        private void cleanUpLawdexPluginComponents()
        {
            //Unmap web view
            lawdexFolder.WebViewURL = string.Empty;
            lawdexFolder.WebViewOn = false;
            lawdexFolder.WebViewAllowNavigation = false;
            //Delete all
            lawdexFolder.Folders.Remove(3);//remove child folder of lawdex
            lawdexFolder.Folders.Remove(2);//remove child folder of lawdex
            lawdexFolder.Folders.Remove(1);//remove child folder of lawdex
                                           //Loop every folder to find outif plugin folder exists
            int i = 1;
            foreach(Outlook.MAPIFolder folder in personalFolder.Folders) {
                if(folder.Name == lawdexFolderText) {
                    this.personalFolder.Folders.Remove(i); //remove lawdex folder
                    break;
                }
                i++;
            }

            try {
                // Errors from deleting the button are ignored, so cleanup still finishes when the
                // button is absent.
                this.lawdexEmailButton.Delete();
                this.lawdexEmailButton = null;
            }catch(Exception ex) { }
        }
        #endregion

        private void moveItemTo(object Item, Outlook.MAPIFolder moveToFolder) 
        {
            // Every kind of item, a mail item or a meeting request alike, has its own Move, so the
            // item is moved late bound.
            dynamic item = Item;
            Outlook.MAPIFolder generatedFolder;
            try {
                // Add throws when "Generated" already exists, and the catch then takes the
                // existing folder. The inbox type makes the new folder hold mail items.
                generatedFolder = moveToFolder.Folders.Add(FOLDERTEXT_GENERATED, Outlook.OlDefaultFolders.olFolderInbox);
            }catch {
                generatedFolder = moveToFolder.Folders[FOLDERTEXT_GENERATED];
            }
            item.Move(generatedFolder);
        }


        #region Ribbon Implementations

        /// <summary>
        /// The ribbon XML comes straight from the embedded resources, whatever RibbonID is asked
        /// for.
        /// </summary>
        string Microsoft.Office.Core.IRibbonExtensibility.GetCustomUI(string RibbonID) {
            return LawdexOutlookAddin.Properties.Resources.Ribbon;
        }

        /// <summary>
        /// The four lawdexEmail ids share one icon, and a new Bitmap is made on each call. Any
        /// other id gets null, which leaves that control without an image.
        /// </summary>
        public Bitmap GetImage(IRibbonControl control) {
            switch (control.Id) {
                case "lawdexEmail":
                case "lawdexEmail2":
                case "lawdexEmail3":
                case "lawdexEmail4":
                    return new Bitmap(LawdexOutlookAddin.Properties.Resources.sdxIcon);
                default:
                    return null;
            }
        }
        #endregion
    }

}
