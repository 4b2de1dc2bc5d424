/*
 * Drives Wizard through the IDTWizard.Execute entry point the IDE uses, checking the result code
 * and, at each page, the Back/Next/Finish buttons and the step-numbered title. It also covers
 * pages that cancel or redirect a forward leave, the page collection, and the page text
 * properties. Execute passes a list of UI steps to TestUtil.RunModal, and the assertions in those
 * steps see the wizard while it is still shown, so each step sees the state left by the one
 * before. TestPage supplies a page whose forward leave is cancelled or redirected on demand.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.TMFramework.InternalUtils.WinForms;
using EnvDTE;
using Xunit;

public class WizardTests
{
    /// <summary>A page whose leave handler cancels or redirects, as a page author writes it.</summary>
    class TestPage : InteriorPage
    {
        /// <summary>
        /// Counts the forward leaves still to be refused; each refusal decrements it, so a value of
        /// 1 blocks only the first Next or Finish from this page.
        /// </summary>
        public int CancelForwardLeaves;
        public WizardPage RedirectForward;

        protected override void OnLeavingPageForward(ref WizardPage toPage, ref bool cancelLeave)
        {
            if (CancelForwardLeaves > 0)
            {
                CancelForwardLeaves--;
                cancelLeave = true;
            }
            else if (RedirectForward != null)
            {
                // Cancelling is checked before redirecting, and a redirect replaces the target
                // page, so any pages between this one and RedirectForward are skipped.
                toPage = RedirectForward;
            }
        }
    }

    /// <summary>
    /// Pages are shown in the order given, and the first one is step 1 in the title.
    /// </summary>
    static Wizard NewWizard(params WizardPage[] pages)
    {
        Wizard wizard = new Wizard();
        wizard.Text = "Setup";
        foreach (WizardPage page in pages)
        {
            wizard.Pages.Add(page);
        }
        return wizard;
    }

    /// <summary>Starts the wizard as the IDE does, through IDTWizard.Execute.</summary>
    static wizardResult Execute(Wizard wizard, params Action[] steps)
    {
        object[] contextParams = new object[0];
        object[] customParams = new object[0];
        // The result starts as wizardResultFailure, so if the run never assigns it, failure is
        // reported.
        wizardResult result = wizardResult.wizardResultFailure;
        TestUtil.RunModal(() => ((IDTWizard)wizard).Execute(null, IntPtr.Zero, ref contextParams, ref customParams, ref result), steps);
        return result;
    }

    static void AssertButtons(Wizard wizard, bool back, bool next, bool finish, string title)
    {
        Assert.Equal(back, wizard.BackButton.Enabled);
        Assert.Equal(next, wizard.NextButton.Enabled);
        Assert.Equal(finish, wizard.FinishButton.Enabled);
        Assert.Equal(title, wizard.Text);
    }

    [Fact]
    public void ExecuteWalkedToFinishSucceedsAndCancelCancels()
    {
        Wizard wizard = NewWizard(new StartPage(), new InteriorPage(), new InteriorPage());
        int loads = 0;
        wizard.Load += delegate { loads++; };
        Assert.Equal(wizardResult.wizardResultSuccess, Execute(wizard,
            () => wizard.NextButton.PerformClick(),
            () => wizard.NextButton.PerformClick(),
            () => wizard.FinishButton.PerformClick()));
        // Load fires only once across the whole Execute run, despite the page changes.
        Assert.Equal(1, loads);

        Wizard cancelled = NewWizard(new StartPage(), new InteriorPage(), new InteriorPage());
        // Cancelling from the middle page returns wizardResultCancel.
        Assert.Equal(wizardResult.wizardResultCancel, Execute(cancelled,
            () => cancelled.NextButton.PerformClick(),
            () => cancelled.WizardCancelButton.PerformClick()));
    }

    [Fact]
    public void ButtonsAndStepStatusFollowThePage()
    {
        Wizard wizard = NewWizard(new StartPage(), new InteriorPage(), new InteriorPage());
        // Back is disabled on the first page, and on the last page Next turns off and Finish turns
        // on; the title reads "Setup - Step n of 3", built from the wizard's Text.
        Execute(wizard,
            () => AssertButtons(wizard, false, true, false, "Setup - Step 1 of 3"),
            () => wizard.NextButton.PerformClick(),
            () => AssertButtons(wizard, true, true, false, "Setup - Step 2 of 3"),
            () => wizard.NextButton.PerformClick(),
            () => AssertButtons(wizard, true, false, true, "Setup - Step 3 of 3"),
            () => wizard.BackButton.PerformClick(),
            () => AssertButtons(wizard, true, true, false, "Setup - Step 2 of 3"),
            () => wizard.BackButton.PerformClick(),
            () => AssertButtons(wizard, false, true, false, "Setup - Step 1 of 3"),
            () => wizard.WizardCancelButton.PerformClick());
    }

    [Fact]
    public void PagesCancelRedirectAndHoldBackTheButtons()
    {
        // The first Next from first is refused; the Next from second jumps straight to last,
        // skipping the plain InteriorPage, yet the title still shows step 4 of 4. On last, Finish
        // follows NextButtonEnabled and starts disabled, and the first Finish is refused, so the
        // wizard stays open on last until the second Finish.
        TestPage first = new TestPage { CancelForwardLeaves = 1 };
        TestPage last = new TestPage { NextButtonInitiallyEnabled = false, CancelForwardLeaves = 1 };
        TestPage second = new TestPage { RedirectForward = last };
        Wizard wizard = NewWizard(first, second, new InteriorPage(), last);
        Assert.Equal(wizardResult.wizardResultSuccess, Execute(wizard,
            () => wizard.NextButton.PerformClick(),
            () => Assert.Same(first, wizard.CurrentPage),
            () => wizard.NextButton.PerformClick(),
            () => Assert.Same(second, wizard.CurrentPage),
            () => wizard.NextButton.PerformClick(),
            () => Assert.Same(last, wizard.CurrentPage),
            () => AssertButtons(wizard, true, false, false, "Setup - Step 4 of 4"),
            () => last.NextButtonEnabled = true,
            () => AssertButtons(wizard, true, false, true, "Setup - Step 4 of 4"),
            () => wizard.FinishButton.PerformClick(),
            () => Assert.True(wizard.Visible && wizard.CurrentPage == last),
            () => wizard.FinishButton.PerformClick()));
    }

    [Fact]
    public void PageCollectionSetsTheParentAndEnumerates()
    {
        Wizard wizard = new Wizard();
        // Add, Insert and indexer assignment all set ParentWizard, and the page replaced at index
        // 2 drops out, so enumeration gives inserted, added, replaced.
        WizardPage added = new WizardPage(), inserted = new WizardPage(), replaced = new WizardPage();
        wizard.Pages.Add(added);
        wizard.Pages.Insert(0, inserted);
        wizard.Pages.Add(new WizardPage());
        wizard.Pages[2] = replaced;
        Assert.Same(wizard, added.ParentWizard);
        Assert.Same(wizard, inserted.ParentWizard);
        Assert.Same(wizard, replaced.ParentWizard);

        List<WizardPage> walked = new List<WizardPage>();
        foreach (WizardPage page in wizard.Pages)
        {
            walked.Add(page);
        }
        Assert.Equal(new[] { inserted, added, replaced }, walked);
    }

    [Fact]
    public void PageTextsReachTheirControls()
    {
        StartPage start = new StartPage();
        start.TitleText = "Welcome";
        start.BodyText = new[] { "one", "two" };
        // Setting TitleText and BodyText updates the page's label and text box right away; each
        // BodyText string becomes one line of the text box.
        Assert.Equal("Welcome", TestUtil.Find<Label>(start, "m_titleLabel").Text);
        Assert.Equal(new[] { "one", "two" }, TestUtil.Find<TextBox>(start, "m_bodyTextBox").Lines);

        InteriorPage interior = new InteriorPage();
        interior.HeaderText = "Header";
        interior.SubHeaderText = "Sub-header";
        Assert.Equal("Header", TestUtil.Find<Label>(interior, "m_headerLabel").Text);
        Assert.Equal("Sub-header", TestUtil.Find<Label>(interior, "m_subHeaderLabel").Text);
    }
}
