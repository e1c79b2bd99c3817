using System;
using System.Reflection;
using System.Windows.Forms;
using GooseView;
using Xunit;

/// <summary>Reaches the forms' private controls and handlers the way a click would.</summary>
static class Forms
{
    internal static T F<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    internal static void Call(object o, string name, params object[] args)
    {
        o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
    }

    internal static void Pump(Func<bool> done)
    {
        var end = DateTime.Now.AddSeconds(10);
        while (!done() && DateTime.Now < end)
            Application.DoEvents();
        Assert.True(done(), "timed out");
    }

    /// <summary>Opens the viewer as GooseConfig does and waits for the worker to fill the list.</summary>
    internal static GooseViewForm Open(string file)
    {
        var form = new GooseViewForm(file);
        form.Show();
        try { Pump(() => F<Label>(form, "StatusLabel").Text.EndsWith("loading complete")); }
        catch (Exception) { throw new Exception("status: " + F<Label>(form, "StatusLabel").Text + " " + form.DialogResult); }
        return form;
    }
}
