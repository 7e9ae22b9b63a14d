/*
 * Runs a product qualification form, but only with administrator rights. Without them, the default
 * AppDomain relaunches the executable elevated through the shell "runas" verb and exits, while any
 * other AppDomain only shows a message. With them, the command line is parsed for a product name
 * (-p:), silent mode (-ok) and questionable tests (-qt). A form is built for the named product, or
 * for every installed product when there are no arguments. Cleanup runs on application exit, or
 * directly when no form could be built. It deletes .html files from the parent of the base
 * directory and writes "IsExecutionCompleted" into the calling AppDomain if one was stored.
 */
using System;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using Agilent.IQ.MELDANO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.ComponentModel;
using Agilent.IQ.MELDANOInvoker.Properties;

namespace Agilent.IQ.MELDANOInvoker
{
    class Program
    {
        /// <summary>
        /// Opens the product qualification form for the selected
        /// or all installed products
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            WindowsPrincipal securityPrinciple = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            if (!securityPrinciple.IsInRole(WindowsBuiltInRole.Administrator))
            {
                // In a non-default AppDomain no new process is started: the user sees the NonAdmin
                // message and Main returns without building a form.
                if (AppDomain.CurrentDomain.IsDefaultAppDomain())
                {
                    // start new process and drop out of the old one.
                    ProcessStartInfo process = new ProcessStartInfo();
                    process.UseShellExecute = true;
                    process.WorkingDirectory = System.Environment.CurrentDirectory;
                    process.FileName = Application.ExecutablePath;
                    // The "runas" verb with UseShellExecute set asks Windows to start the copy
                    // elevated; Verb only takes effect through shell execution.
                    process.Verb = "runas";
                    // Arguments are rejoined with single spaces, so quoting is lost; a product
                    // name split into several arguments is joined again by the parsing loop below.
                    process.Arguments = String.Join(" ", args);
                    try
                    {
                        // A Win32Exception, such as the user declining the elevation prompt, is
                        // swallowed, and this process returns either way.
                        Process.Start(process);
                    }
                    catch (Win32Exception)
                    {
                    }
                    return;
                }
                else
                {
                    MessageBox.Show(Resources.NonAdmin, Resources.MELDANO, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            else
            {

                // Both handlers are attached before any form exists, so every exit path through
                // Application.Exit reaches CleanUp.
                Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
                Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

                ProductQualificationForm pQual = null;
                if (args != null && args.Length >= 1)
                {
                    bool isSilentMode = false;
                    bool isQuestionableTests = false;
                    int argIndex = 0;
                    // Each argument is tested by its first three characters only, matching -p:,
                    // -ok or -qt in any letter case.
                    Regex regArg = new Regex("(-p:)|(-ok)|(-qt)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
                    StringBuilder selectedProductName = new StringBuilder();

                    for (argIndex = 0; argIndex < args.Length; argIndex++)
                    {
                        string parameter = args[argIndex];
                        if (parameter.Length >= 3 && regArg.IsMatch(parameter.Substring(0, 3)))
                        {
                            if (parameter.Equals("-ok", StringComparison.InvariantCultureIgnoreCase))
                            {
                                isSilentMode = true;
                            }
                            else if (parameter.Equals("-qt", StringComparison.InvariantCultureIgnoreCase))
                            {
                                isQuestionableTests = true;
                            }
                            else
                            {
                                // A later -p: replaces any earlier name. With the arguments
                                // "-p:My", "Product", "-ok", the name becomes "My Product". The
                                // inner loop stops before "-ok", which the outer loop then reads
                                // as silent mode.
                                selectedProductName = new StringBuilder(parameter.Substring(3).Trim());
                                while (argIndex < args.Length - 1 && (args[argIndex + 1].Length < 3 || !regArg.IsMatch(args[argIndex + 1].Substring(0, 3))))
                                {
                                    selectedProductName.Append(" ");
                                    argIndex++;
                                    if (argIndex < args.Length)
                                    {
                                        selectedProductName.Append(args[argIndex]);
                                    }
                                }
                            }
                        }
                    }


                    try
                    {
                        // Any failure is traced and shown, and pQual stays null, so the form is
                        // skipped and CleanUp runs directly.
                        Product selectedProduct = Product.NewInstance(selectedProductName.ToString());
                        pQual = new ProductQualificationForm(selectedProduct, isSilentMode, isQuestionableTests);
                    }
                    catch (ProductNotFoundException pnfe)
                    {
                        Trace.WriteLine("Failed with error: " + pnfe.Message);
                        MessageBox.Show(pnfe.Message, Resources.MELDANO, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Failed with error: " + ex.Message);
                        MessageBox.Show(ex.Message, Resources.MELDANO, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                else
                {
                    try
                    {
                        // Only ProductNotFoundException is handled on this path; other exceptions
                        // leave Main.
                        Product[] products = ProductHelper.GetInstalledProducts();
                        pQual = new ProductQualificationForm(products);
                    }
                    catch (ProductNotFoundException pnfe)
                    {
                        Trace.WriteLine("No products were found.");
                        MessageBox.Show(pnfe.Message, Resources.MELDANO, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }

                // Application.Run blocks until the message loop ends. Without a form, CleanUp is
                // called here so the cleanup still happens.
                if (pQual != null)
                {
                    pQual.FormClosed += new FormClosedEventHandler(pQual_FormClosed);
                    Application.Run(pQual);
                }
                else
                {
                    CleanUp();
                }
            }
        }


        static void pQual_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Ending the application raises ApplicationExit, which performs CleanUp.
            Application.Exit();
        }

        /// <summary>
        /// Handles unhandled exceptions from the UI thread. It shows the message titled with the
        /// exception type name, traces the message and stack trace, then exits so cleanup runs.
        /// </summary>
        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            //Show error message box                   
            MessageBox.Show(e.Exception.Message, e.Exception.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            Trace.WriteLine("Failed with error: " + e.Exception.Message);
            Trace.WriteLine("Failed with error: " + e.Exception.StackTrace);
            Application.Exit();
        }
        static void Application_ApplicationExit(object sender, EventArgs e)
        {
            CleanUp();
        }
        static void CleanUp()
        {
            // Cleanup any html report files left in the parent directory.
            DirectoryInfo di = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            DirectoryInfo parentDirectoryInfo = di.Parent;
            // get all files in this directory that end with .html and delete them.
            if (parentDirectoryInfo.GetFiles() != null)
            {
                foreach (FileInfo fi in parentDirectoryInfo.GetFiles("*.html"))
                {
                    // File.Delete fails on read-only files, so the attribute is cleared before
                    // deleting.
                    fi.IsReadOnly = false;
                    File.Delete(Path.Combine(parentDirectoryInfo.FullName, fi.Name));
                }
            }

            // Signal the execution is over
            if (AppDomain.CurrentDomain.GetData("CallingDomain") != null)
            {
                // The "CallingDomain" slot is used only when it holds an AppDomain. That domain
                // receives "IsExecutionCompleted" = "Yes" so it can read that execution finished.
                AppDomain parentDomain = AppDomain.CurrentDomain.GetData("CallingDomain") as AppDomain;
                if (parentDomain != null)
                {
                    parentDomain.SetData("IsExecutionCompleted", "Yes");
                }
            }
        }
    }
}
