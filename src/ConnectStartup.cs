using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace LawdexOutlookAddin {
    public partial class Connect {
        // Kept in fields, as a COM add-in must, so that their events keep firing.
        private Outlook.Items lawdexItems, receivedItems, sentItems, searchItems;

        public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
        {
            applicationObject = (Outlook.Application)application;
            addInInstance = addInInst;
            outlookNS = applicationObject.GetNamespace("MAPI");
            explorer = applicationObject.ActiveExplorer();
            // The personal folder is the root of the store that holds the Inbox.
            personalFolder = (Outlook.MAPIFolder)outlookNS.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox).Parent;

            lawdexEmailButton = (CommandBarButton)explorer.CommandBars["Standard"].Controls.Add(MsoControlType.msoControlButton, Temporary: true);
            lawdexEmailButton.Caption = emailButtonText;
            lawdexEmailButton.Click += OnLawdexEmailButtonClick;
            explorer.SelectionChange += mapWithSelectedContact;
        }

        private void CreateChildOfPersonalFolder(string folderName)
        {
            lawdexItems = CreateChildFolder(personalFolder, folderName).Items;
            lawdexItems.ItemAdd += lawdexItems_ItemAdd;
        }

        private void CreateChildOfLawdexFolder(string childFolderName, string webUrl)
        {
            Outlook.Items items = CreateChildFolder(lawdexFolder, childFolderName).Items;
            if (childFolderName == FOLDERTEXT_RECEIVED) {
                receivedItems = items;
                receivedItems.ItemAdd += receivedItems_ItemAdd;
            } else if (childFolderName == FOLDERTEXT_SENT) {
                sentItems = items;
                sentItems.ItemAdd += sentItems_ItemAdd;
            } else {
                searchItems = items;
                searchItems.ItemAdd += searchItems_ItemAdd;
            }
            MapLawdexChildFolderWebView(childFolderName, webUrl);
        }

        private Outlook.MAPIFolder CreateChildFolder(Outlook.MAPIFolder parentFolder, string folderName)
        {
            // As in moveItemTo, Add throws where the folder is already there from an earlier start,
            // and that folder is taken instead.
            try {
                return parentFolder.Folders.Add(folderName, Outlook.OlDefaultFolders.olFolderInbox);
            }catch {
                return parentFolder.Folders[folderName];
            }
        }
    }
}
