/*
 * Exercises TaskGuideControl hosted on a real form: loading page definitions from the sample file
 * or inline XML, rendering a page's items, navigation history, link visibility driven by state
 * items, link click events, and the page picker and close button. Each test builds its guide
 * through NewGuide, which docks it into the shared m_host form and shows it so layout runs. Items
 * then reads the private task panel and orders its visible children by Top, so Texts gives what a
 * user sees from top to bottom. Private controls are reached by field name through TestUtil, and
 * UI events are raised on them directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Agilent.TMFramework.InternalUtils.WinForms;
using Xunit;

public class TaskGuideTests : IDisposable
{
    /// <summary>
    /// The sample definition file is expected beside the test assembly, and
    /// LoadsAndShowsPagesWithTheirCaption expects it to hold exactly the pages Connect, Measure and
    /// Start.
    /// </summary>
    static readonly string Sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleGuide.xml");
    /// <summary>
    /// xUnit creates a fresh instance for each test and calls Dispose afterwards, so each test gets
    /// its own host form and disposing it also disposes any guide NewGuide added to it.
    /// </summary>
    readonly Form m_host = new Form();

    public void Dispose()
    {
        m_host.Dispose();
    }

    /// <summary>A guide on a shown form, as an application embeds it.</summary>
    TaskGuideControl NewGuide()
    {
        TaskGuideControl guide = new TaskGuideControl();
        guide.Dock = DockStyle.Fill;
        // A fixed 300x480 client area gives every test the same layout; StateItemsShowAndHideLinks
        // later shrinks it to 80 pixels high to make the panel scroll.
        m_host.ClientSize = new System.Drawing.Size(300, 480);
        m_host.Controls.Add(guide);
        // Showing the form creates the handles, so items are positioned as they would be in a
        // running application.
        m_host.Show();
        return guide;
    }

    static Stream Xml(string xml)
    {
        return new MemoryStream(Encoding.UTF8.GetBytes(xml));
    }

    static string TextOf(Control item)
    {
        // An item that wraps a link label is identified by the link's text, while plain items such
        // as headers and labels fall back to their own Text.
        LinkLabel link = item.Controls.OfType<LinkLabel>().FirstOrDefault();
        return link != null ? link.Text : item.Text;
    }

    static List<Control> Items(TaskGuideControl guide)
    {
        // Hidden items are filtered out and the rest are sorted by Top, so the list follows the
        // displayed order rather than the order the items were added to the panel.
        return TestUtil.Field<Panel>(guide, "m_taskPanel").Controls.Cast<Control>()
            .Where(c => c.Visible).OrderBy(c => c.Top).ToList();
    }

    static string[] Texts(TaskGuideControl guide)
    {
        return Items(guide).Select(TextOf).ToArray();
    }

    static Control Item(TaskGuideControl guide, string text)
    {
        // Single throws when no visible item, or more than one, carries the text, so a page with
        // duplicate texts cannot be looked up this way.
        return Items(guide).Single(c => TextOf(c) == text);
    }

    /// <summary>
    /// The Start page's expected items in display order: heading, description, then three links.
    /// </summary>
    static readonly string[] StartPage = { "Getting started",
        "This guide walks you through connecting an instrument and taking a first measurement.",
        "Connect an instrument", "Take a measurement (once connected)", "Read the online documentation" };

    [Fact]
    public void LoadsAndShowsPagesWithTheirCaption()
    {
        TaskGuideControl guide = NewGuide();
        guide.AddPages(Sample);
        // The tests do not rely on the order GetPageNames returns, so the names are sorted before
        // comparing.
        Assert.Equal(new[] { "Connect", "Measure", "Start" }, guide.GetPageNames().OrderBy(n => n));
        guide.CurrentPage = "Start";
        Assert.Equal(StartPage, Texts(guide));
        Label caption = TestUtil.Field<Label>(guide, "m_captionLabel");
        Assert.Equal("Task Guide - Start", caption.Text);
        // Turning off DecorateCaption removes the " - Start" suffix from the caption at once,
        // without reselecting the page.
        guide.DecorateCaption = false;
        Assert.Equal("Task Guide", caption.Text);

        // Loading from a stream needs no host form and yields the same three pages whether or not
        // validation is on.
        foreach (bool validating in new[] { false, true })
        {
            TaskGuideControl fromStream = new TaskGuideControl();
            fromStream.AddPages(File.OpenRead(Sample), validating);
            Assert.Equal(3, fromStream.GetPageNames().Length);
        }
        TaskGuideControl validated = NewGuide();
        validated.AddPages(Sample, true);
        validated.CurrentPage = "Start";
        Assert.Equal(StartPage, Texts(validated));
    }

    [Fact]
    public void BadDefinitionsFailWithTheirMessage()
    {
        TaskGuideControl guide = new TaskGuideControl();
        ApplicationException unknown = Assert.Throws<ApplicationException>(() =>
            guide.AddPages(Xml("<TaskGuide><Page contextName=\"A\"/></TaskGuide>")));
        // Parse errors come out as an ApplicationException whose inner message names the offending
        // element or attribute, with its line and position.
        Assert.Equal("Element 'Page' was found where 'Context' was expected (line 1, position 13).", unknown.InnerException.Message);
        ApplicationException nameless = Assert.Throws<ApplicationException>(() =>
            guide.AddPages(Xml("<TaskGuide><Context/></TaskGuide>")));
        Assert.Equal("The attribute 'contextName' is missing (line 1, position 13).", nameless.InnerException.Message);

        // This definition is rejected when validation is on but loads when it is off, and the page
        // it defines, A, is kept.
        const string schemaBreak = "<TaskGuide><Context contextName=\"A\"><LocalLink><Action selectWhen=\"Mode&gt;=2\"/>" +
            "<LinkText>x</LinkText></LocalLink></Context></TaskGuide>";
        Assert.Throws<ApplicationException>(() => guide.AddPages(Xml(schemaBreak), true));
        guide.AddPages(Xml(schemaBreak), false);
        Assert.Equal(new[] { "A" }, guide.GetPageNames());

        const string strayText = "<TaskGuide><Context contextName=\"B\">stray<Label><LabelText>x</LabelText></Label></Context></TaskGuide>";
        // Text placed directly inside a Context must not stall the load: it runs on a worker task
        // with a five-second limit, and page B is still added.
        Assert.True(Task.Run(() => guide.AddPages(Xml(strayText))).Wait(5000));
        Assert.Equal(new[] { "A", "B" }, guide.GetPageNames().OrderBy(n => n));
    }

    [Fact]
    public void BackAndForwardWalkThePageStacks()
    {
        TaskGuideControl guide = NewGuide();
        guide.AddPages(Sample);
        // The toolbar buttons' Enabled states are checked alongside BackPage and ForwardPage.
        ToolBarButton back = TestUtil.Field<ToolBarButton>(guide, "m_backPageButton");
        ToolBarButton forward = TestUtil.Field<ToolBarButton>(guide, "m_forwardPageButton");
        // Visiting three pages in turn leaves Start and Connect on the back stack, with Connect on
        // top.
        guide.CurrentPage = "Start";
        guide.CurrentPage = "Connect";
        guide.CurrentPage = "Measure";
        Assert.Equal("Connect", guide.BackPage);
        Assert.True(back.Enabled);
        Assert.False(forward.Enabled);

        // Back moves Measure onto the forward stack and renders Connect's items.
        guide.Back();
        Assert.Equal("Connect", guide.CurrentPage);
        Assert.Equal("Start", guide.BackPage);
        Assert.Equal("Measure", guide.ForwardPage);
        Assert.True(forward.Enabled);
        Assert.Equal("Connect an instrument", Texts(guide)[0]);

        // Clicking the back button through the toolbar's OnButtonClick does the same as Back; once
        // Start is reached the back stack is empty and the button is disabled.
        TestUtil.Raise(TestUtil.Field<ToolBar>(guide, "m_navigationToolBar"), "OnButtonClick", new ToolBarButtonClickEventArgs(back));
        Assert.Equal("Start", guide.CurrentPage);
        Assert.False(back.Enabled);

        // Two calls to Forward replay Connect and then Measure; with the forward stack empty,
        // ForwardPage is the empty string.
        guide.Forward();
        guide.Forward();
        Assert.Equal("Measure", guide.CurrentPage);
        Assert.False(forward.Enabled);
        Assert.Equal("", guide.ForwardPage);
    }

    [Fact]
    public void MissingPageIsRequestedThroughLoadPage()
    {
        TaskGuideControl guide = NewGuide();
        int requests = 0;
        // Selecting an unknown page raises LoadPage once; the handler adds the page, and the same
        // assignment then shows it.
        guide.LoadPage += delegate
        {
            requests++;
            guide.AddPages(Xml("<TaskGuide><Context contextName=\"Extra\"><Header><HeaderText>Extra page</HeaderText></Header></Context></TaskGuide>"));
        };
        guide.CurrentPage = "Extra";
        Assert.Equal(1, requests);
        Assert.Equal(new[] { "Extra page" }, Texts(guide));
    }

    /// <summary>
    /// Gives the test an enum-valued state item.
    /// </summary>
    enum Light { Red, Green }

    [Fact]
    public void StateItemsShowAndHideLinks()
    {
        TaskGuideControl guide = NewGuide();
        // The selectWhen conditions cover a comparison, a bare word, and a comma list whose parts
        // must all hold, while an Action with no condition is always shown.
        guide.AddPages(Xml("<TaskGuide><Context contextName=\"P\">" +
            "<Label><LabelText>label</LabelText></Label>" +
            "<LocalLink><Action selectWhen=\"Mode&gt;=2\"/><LinkText>mode</LinkText></LocalLink>" +
            "<LocalLink><Action selectWhen=\"Ready\"/><LinkText>ready</LinkText></LocalLink>" +
            "<UrlLink><Action selectWhen=\"Light=Green,Count!=3\"/><LinkText>green</LinkText><URL>u</URL></UrlLink>" +
            "<LocalLink><Action/><LinkText>always</LinkText></LocalLink>" +
            "</Context></TaskGuide>"));
        TaskGuideStateItem mode = new TaskGuideStateItem("Mode", 2);
        TaskGuideStateItem state = new TaskGuideStateItem("State", "Busy");
        TaskGuideStateItem light = new TaskGuideStateItem("Light", Light.Red);
        TaskGuideStateItem count = new TaskGuideStateItem("Count", 1);
        foreach (TaskGuideStateItem item in new[] { mode, state, light, count })
        {
            guide.AddStateItem(item);
        }
        guide.CurrentPage = "P";
        // At first Mode 2 satisfies Mode>=2, State is Busy and Light is Red, so only the label,
        // mode and always items show; the gap and label top are recorded to check the later
        // relayout.
        Assert.Equal(new[] { "label", "mode", "always" }, Texts(guide));
        int gap = Item(guide, "mode").Top - Item(guide, "label").Bottom;
        int labelTop = Item(guide, "label").Top;

        // Mode 1 fails >=2, so the mode link hides; the label keeps its top and the following item
        // moves up to leave the same gap.
        mode.Value = 1;
        Assert.Equal(new[] { "label", "always" }, Texts(guide));
        Assert.Equal(labelTop, Item(guide, "label").Top);
        Assert.Equal(gap, Item(guide, "always").Top - Item(guide, "label").Bottom);

        state.Value = "Ready";
        light.Value = Light.Green;
        Assert.Equal(new[] { "label", "ready", "green", "always" }, Texts(guide));
        // Count 3 fails Count!=3, so the green link hides even though Light is still Green.
        count.Value = 3;
        Assert.Equal(new[] { "label", "ready", "always" }, Texts(guide));

        // Scrolled down, a state change keeps the items' spacing.
        m_host.ClientSize = new System.Drawing.Size(300, 80);
        Panel panel = TestUtil.Field<Panel>(guide, "m_taskPanel");
        panel.AutoScrollPosition = new System.Drawing.Point(0, 30);
        // Confirms the shrunken panel really scrolled, so the gap checks below run against
        // scrolled positions.
        Assert.NotEqual(0, panel.AutoScrollPosition.Y);
        mode.Value = 2;
        Assert.Equal(gap, Item(guide, "mode").Top - Item(guide, "label").Bottom);
        Assert.Equal(gap, Item(guide, "ready").Top - Item(guide, "mode").Bottom);
    }

    [Fact]
    public void LinkClicksRaiseTheirEvents()
    {
        TaskGuideControl guide = NewGuide();
        guide.AddPages(Sample);
        guide.CurrentPage = "Start";
        TaskGuideLocalLinkClickEventArgs local = null;
        TaskGuideUrlLinkClickEventArgs url = null;
        guide.LocalLinkClicked += (sender, e) => local = e;
        guide.UrlLinkClicked += (sender, e) => url = e;

        // The link is found by its text and clicked by raising OnLinkClicked for its first link
        // area.
        LinkLabel connect = Item(guide, "Connect an instrument").Controls.OfType<LinkLabel>().Single();
        TestUtil.Raise(connect, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(connect.Links[0]));
        // The event carries the item's action, help topic and help kind, and ItemNumber 2, which
        // matches the item's zero-based position in StartPage.
        Assert.Equal("1", local.Action);
        Assert.Equal("100", local.HelpTopic);
        Assert.Equal(HelpType.topic, local.HelpKind);
        Assert.Equal(2, local.ItemNumber);

        // Clicking the link's icon instead of its text also raises UrlLinkClicked, with ItemNumber
        // 4 for the fifth item.
        PictureBox icon = Item(guide, "Read the online documentation").Controls.OfType<PictureBox>().Single();
        TestUtil.Raise(icon, "OnClick", EventArgs.Empty);
        Assert.Equal("http://localhost/docs/index.html", url.Url);
        Assert.Equal("3", url.Action);
        Assert.Equal(4, url.ItemNumber);
    }

    [Fact]
    public void PageSelectionMenuAndCloseButton()
    {
        TaskGuideControl guide = NewGuide();
        guide.AddPages(Sample);
        guide.CurrentPage = "Start";
        ToolBar pageToolBar = TestUtil.Field<ToolBar>(guide, "m_pageToolBar");
        ToolBarButton task = TestUtil.Field<ToolBarButton>(guide, "m_taskPageButton");
        // The page button opens a modal dialog; the second action runs while it is open, picks
        // Measure from the list and confirms with OK.
        TestUtil.RunModal(() => TestUtil.Raise(pageToolBar, "OnButtonClick", new ToolBarButtonClickEventArgs(task)),
            () =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().Single(f => f.Modal);
                ListBox pages = TestUtil.Find<ListBox>(dialog, "m_availablePagesList");
                Assert.Equal(new[] { "Connect", "Measure", "Start" }, pages.Items.Cast<string>().OrderBy(n => n));
                pages.SelectedItem = "Measure";
                TestUtil.Find<Button>(dialog, "m_okButton").PerformClick();
            });
        Assert.Equal("Measure", guide.CurrentPage);

        // The page context menu lists the page names, and clicking an entry switches to that page.
        ContextMenu menu = TestUtil.Field<ContextMenu>(guide, "m_pageMenu");
        menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Connect").PerformClick();
        Assert.Equal("Connect", guide.CurrentPage);

        int closes = 0;
        guide.CloseButtonClicked += delegate { closes++; };
        // The close button raises CloseButtonClicked once per click.
        TestUtil.Field<Button>(guide, "m_closeTaskGuideButton").PerformClick();
        Assert.Equal(1, closes);
    }
}
