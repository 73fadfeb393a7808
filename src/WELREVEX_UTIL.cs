/*
 * Runs a C# script file against a device object. The one-argument RunScript asks for a file and
 * passes it on; the other compiles that file in memory with references to System, Windows Forms
 * and the running assembly. If compilation fails it throws InvalidOperationException listing every
 * error; otherwise it calls the public static RunScript of type WelrevexScript, passing the device
 * as the only argument.
 */
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.CSharp;

namespace WELREVEX_BASE
{
    /// <summary>
    /// Runs the scripts that a device's OpenScriptFile records: a class WelrevexScript with a
    /// static RunScript taking the device.
    /// </summary>
    public class WELREVEX_UTIL
    {
        public void RunScript(object lDevice)
        {
            OpenFileDialog lDialog = new OpenFileDialog();
            lDialog.CheckFileExists = true;
            lDialog.Filter = "*|*";
            lDialog.Title = "Run Script";
            // A cancelled dialog or an empty name runs nothing.
            if ((lDialog.ShowDialog() == DialogResult.OK) && lDialog.FileName != "")
            {
                RunScript(lDevice, lDialog.FileName);
            }
        }

        // Compiles the script against this program and runs it on the device
        public void RunScript(object lDevice, string lFileName)
        {
            CompilerParameters lParameters = new CompilerParameters();
            lParameters.GenerateInMemory = true;
            lParameters.ReferencedAssemblies.Add("System.dll");
            lParameters.ReferencedAssemblies.Add("System.Windows.Forms.dll");
            // This reference lets the script name the program's device classes.
            lParameters.ReferencedAssemblies.Add(Assembly.GetExecutingAssembly().Location);

            CompilerResults lResults;
            using (CSharpCodeProvider lProvider = new CSharpCodeProvider())
            {
                lResults = lProvider.CompileAssemblyFromFile(lParameters, lFileName);
            }
            // Only errors stop the run; warnings alone still let the script execute.
            if (lResults.Errors.HasErrors)
            {
                string lText = "";
                foreach (CompilerError lError in lResults.Errors)
                {
                    lText += lError.ToString() + "\n";
                }
                throw new InvalidOperationException(lText);
            }
            // The type is looked up without a namespace; if it or the method is missing this
            // throws NullReferenceException, and an exception inside the script arrives wrapped in
            // TargetInvocationException.
            lResults.CompiledAssembly.GetType("WelrevexScript")
                .GetMethod("RunScript", BindingFlags.Public | BindingFlags.Static)
                .Invoke(null, new object[] { lDevice });
        }
    }
}
