using System;
using System.IO;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    /// <summary>
    /// Does Revit's part when a user starts a command: opens the model file, creates the named
    /// command from Revit2GFC.dll, calls it, prints its result and message, and saves the model.
    /// Usage: RevitHost.exe &lt;model.xml&gt; &lt;command class&gt;
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: RevitHost.exe <model.xml> <command class>");
                return 2;
            }
            Document doc = new Application().OpenDocumentFile(Path.GetFullPath(args[0]));
            Assembly addin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Revit2GFC.dll"));
            IExternalCommand command = (IExternalCommand)Activator.CreateInstance(addin.GetType(args[1], true));
            string message = "";
            Result result = command.Execute(new ExternalCommandData(new UIApplication(doc)), ref message, new ElementSet());
            Console.WriteLine(result + (message == "" ? "" : ": " + message));
            doc.Save();
            return result == Result.Succeeded ? 0 : 1;
        }
    }
}
