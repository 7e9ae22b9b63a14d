using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Agilent.InstrDiag;
using Agilent.InstrDiag.Ctrl;
using Xunit;

namespace InstrDiag.Tests.Core
{
    /// <summary>
    /// The program's data folder for the core tests: the settings, stores and singletons of the
    /// core are static, so every test that uses them runs in this one collection. The folder holds
    /// an old contact store, which the legacy sign-in takes over on first use.
    /// </summary>
    public class AppDataFixture
    {
        public const string Operator = "operator";
        public const string OperatorPassword = "s3cret";

        public string Folder { get; }

        public AppDataFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "instrdiag-data-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Folder, "Internal")); // as an installed data folder has it
            AppSet.CommandlineDataFolder = Folder;
            AppSet.Settings.AppVersion = "2.19.1"; // as the program's start gives it

            ContactStore contacts = new ContactStore(Path.Combine(Folder, "ContactStore.xml"));
            contacts.Contacts.Add(new Contact { Name = Operator, Password = OperatorPassword, Mail = "op@lab.example", Active = true });
            contacts.SerializeContacts();
        }
    }

    [CollectionDefinition(Name, DisableParallelization = true)]
    public class AppDataCollection : ICollectionFixture<AppDataFixture>
    {
        public const string Name = "program data";
    }

    /// <summary>
    /// Gives other values for some keys of a resource class while it lives (the keys and the
    /// certificate hash of this machine's server stand-in instead of the vendor's).
    /// </summary>
    internal sealed class ResourceOverride : IDisposable
    {
        private readonly FieldInfo field;
        private readonly object original;

        public ResourceOverride(Type resources, IDictionary<string, string> values)
        {
            field = resources.GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);
            ResourceManager current = (ResourceManager)resources.GetProperty("ResourceManager", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            original = field.GetValue(null);
            field.SetValue(null, new Overriding(current, values));
        }

        public void Dispose()
        {
            field.SetValue(null, original);
        }

        private sealed class Overriding : ResourceManager
        {
            private readonly ResourceManager inner;
            private readonly IDictionary<string, string> values;

            public Overriding(ResourceManager inner, IDictionary<string, string> values)
            {
                this.inner = inner;
                this.values = values;
            }

            public override string GetString(string name, CultureInfo culture)
            {
                return values.TryGetValue(name, out string value) ? value : inner.GetString(name, culture);
            }

            public override object GetObject(string name, CultureInfo culture)
            {
                return values.TryGetValue(name, out string value) ? value : inner.GetObject(name, culture);
            }
        }
    }

    /// <summary>
    /// Answers the message boxes the code shows while it lives, and keeps their texts.
    /// </summary>
    internal sealed class MessageBoxAnswerer : IDisposable
    {
        private readonly Timer timer = new Timer { Interval = 200 };
        private readonly HashSet<Form> known = new HashSet<Form>();

        public List<string> Texts { get; } = new List<string>();

        public MessageBoxAnswerer()
        {
            foreach (Form form in Application.OpenForms)
                known.Add(form);
            timer.Tick += (s, e) =>
            {
                foreach (Form form in new List<Form>(Application.OpenForms.Cast()))
                {
                    if (known.Add(form) && form.Modal)
                    {
                        // A box that the code posts is shown on the thread that handles the
                        // process's WinForms posts (see CollectionOrder).
                        // Mono's message box draws its message: it is in a field, not a control.
                        Texts.Add(AllText(form) + " " + form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form));
                        form.BeginInvoke(new MethodInvoker(form.Close));
                    }
                }
            };
            timer.Start();
        }

        private static string AllText(Control control)
        {
            string text = control.Text;
            foreach (Control child in control.Controls)
                text += " " + AllText(child);
            return text;
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }

    internal static class FormCollectionExtensions
    {
        public static IEnumerable<Form> Cast(this FormCollection forms)
        {
            foreach (Form form in forms)
                yield return form;
        }
    }
}
