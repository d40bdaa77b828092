using System.Drawing;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace LawdexOutlookAddin.Tests {
    public class ConnectTests {
        private const string Page = "Forms/PluginCorrespondence.aspx?pluginMode=";
        private readonly Program host = new Program();

        public ConnectTests() { host.Start(typeof(Connect).Assembly); }

        private MAPIFolder Lawdex => host.Folder("Lawdex");

        [Fact]
        public void StartMakesTheLawdexFoldersOnTheirPagesAlsoOnASecondStart()
        {
            // A second Start on the same store finds the folders from the first, so Folders.Add
            // throws and the existing ones are taken; the names below show nothing was doubled.
            host.Start(typeof(Connect).Assembly);
            Assert.Equal(new[] { "Inbox", "Lawdex" }, host.Root.Folders.Select(f => f.Name));
            Assert.Equal(new[] { "Received", "Sent", "Search" }, Lawdex.Folders.Select(f => f.Name));
            foreach (MAPIFolder folder in Lawdex.Folders.Prepend(Lawdex)) {
                // The Lawdex folder's page ends in LOCKBOX, and each child's page ends in its name
                // upper-cased, so Received gives pluginMode=RECEIVED.
                Assert.Equal(Page + (folder == Lawdex ? "LOCKBOX" : folder.Name.ToUpper()), folder.WebViewURL);
                Assert.True(folder.WebViewOn && !folder.WebViewAllowNavigation);
            }
        }

        [Fact]
        public void RibbonControlsHaveTheIconAndOpenTheLawdexFolder()
        {
            Assert.Equal(new[] { "lawdexEmail", "lawdexEmail2", "lawdexEmail3", "lawdexEmail4" }, host.Controls.Select(c => (string)c.Attribute("id")));
            Assert.All(host.Controls, c => Assert.IsType<Bitmap>(host.Call((string)c.Attribute("getImage"), (string)c.Attribute("id"))));
            // An id that is not one of the ribbon's controls gets no image.
            Assert.Null(host.Call("GetImage", "other"));
            host.Do("click lawdexEmail3");
            Assert.Same(Lawdex, host.Explorer.CurrentFolder);
        }

        [Fact]
        public void ToolbarButtonOpensTheLawdexFolder()
        {
            host.Do("button");
            Assert.Same(Lawdex, host.Explorer.CurrentFolder);
        }

        [Fact]
        public void ArrivingItemsMoveIntoTheirGeneratedFolder()
        {
            // Do reads only the first two words, so a, b and d are just labels.
            host.Do("mail Lawdex/Received a");
            host.Do("mail Lawdex/Received b");
            host.Do("mail Lawdex d");
            host.Do("meeting Lawdex/Sent");
            // Each arrival is moved on into a Generated child of the folder it reached, which
            // leaves Received empty.
            Assert.Empty(host.Folder("Lawdex/Received").Items);
            Assert.Equal(2, host.Folder("Lawdex/Received/Generated").Items.Count);
            Assert.Single(host.Folder("Lawdex/Generated").Items);
            Assert.Single(host.Folder("Lawdex/Sent/Generated").Items);
        }

        [Fact]
        public void SelectedContactPointsTheLockboxPageAtItsEmail()
        {
            host.Do("contact ann@example.org");
            Assert.Equal(Page + "LOCKBOX&mailto=ann@example.org", Lawdex.WebViewURL);
            host.Do("none");
            Assert.Equal(Page + "LOCKBOX", Lawdex.WebViewURL);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void UnloadOrQuitRemovesTheFoldersAndButtonOnce(bool unload)
        {
            // After unload, Quit returns early, so in both cases the removal checked below must
            // come from OnDisconnection.
            if (unload) host.Do("unload");
            host.Quit();
            Assert.Equal(new[] { "Inbox" }, host.Root.Folders.Select(f => f.Name));
            Assert.Empty(host.Explorer.CommandBars["Standard"].Controls);
        }
    }
}
