using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Reaches a dialog's controls by their designer names and drives modal loops, as a user would.
/// </summary>
static class TestUtil
{
    public static T Find<T>(Control root, string name) where T : Control
    {
        Control[] found = root.Controls.Find(name, true);
        Assert.True(found.Length > 0, "no control named " + name);
        return (T)found[0];
    }

    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>Calls a protected event raiser such as OnClick, as the control would on input.</summary>
    public static void Raise(object target, string method, params object[] args)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (m != null && m.GetParameters().Length == args.Length)
            {
                m.Invoke(target, args);
                return;
            }
        }
        throw new MissingMethodException(target.GetType().Name, method);
    }

    /// <summary>
    /// Runs showModal, and while its modal loop runs performs the steps one by one on timer ticks.
    /// </summary>
    public static void RunModal(Action showModal, params Action[] steps)
    {
        int next = 0;
        Exception failure = null;
        using (Timer timer = new Timer())
        {
            timer.Interval = 50;
            timer.Tick += delegate
            {
                if (next >= steps.Length)
                {
                    return;
                }
                try
                {
                    steps[next++]();
                }
                catch (Exception e)
                {
                    failure = e;
                    next = steps.Length;
                    foreach (Form form in Application.OpenForms)
                    {
                        if (form.Modal)
                        {
                            form.DialogResult = DialogResult.Abort;
                        }
                    }
                }
            };
            timer.Start();
            showModal();
            timer.Stop();
        }
        if (failure != null)
        {
            throw new Exception("a step failed", failure);
        }
        Assert.Equal(steps.Length, next);
    }
}
