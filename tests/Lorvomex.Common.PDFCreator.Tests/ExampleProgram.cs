using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Lorvomex.Common.PDFCreator.Tests
{
    /// <summary>
    /// Starts the example host under Mono, as the README does, with its own temp folder (where
    /// the viewer writes the PDFs) and home folder (under which the e-declarations are looked up).
    /// </summary>
    public class ExampleProgram
    {
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

        public string Home { get; } = NewFolder();
        public string Temp { get; } = NewFolder();
        public string Output { get; private set; }

        public ExampleProgram Run(string arguments)
        {
            Output = Execute("bash", "-c 'mono Example.exe " + arguments + "'", Folder, process =>
            {
                process.EnvironmentVariables["TMPDIR"] = Temp;
                process.EnvironmentVariables["HOME"] = Home;
            });
            return this;
        }

        /// <summary>
        /// Puts a CIT-8 return from the example data into the e-declarations folder under the
        /// home folder and prints it with its attachments.
        /// </summary>
        public ExampleProgram PrintCit8Return(string fileName, string version)
        {
            string folder = Path.Combine(Home, "AppData", "Roaming", "Sage", "Temp", "FKF", "e-deklaracje.tmp");
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(Folder, "data", fileName), Path.Combine(folder, fileName));
            return Run("edeclaration CIT-8 " + version + " " + fileName + " attachments");
        }

        /// <summary>
        /// The text that the printed document shows on one page, with the spaces that pl-PL
        /// amounts use made plain.
        /// </summary>
        public string PageText(string documentName, int page)
        {
            string file = Path.Combine(Temp, documentName + ".pdf");
            Assert.True(File.Exists(file), documentName + " was not printed:\n" + Output);
            return Execute("pdftotext", $"-layout -f {page} -l {page} {file} -", Temp, _ => { })
                .Replace('\u00a0', ' ').Replace('\u202f', ' ');
        }

        public int PageCount(string documentName)
        {
            string info = Execute("pdfinfo", Path.Combine(Temp, documentName + ".pdf"), Temp, _ => { });
            foreach (string line in info.Split('\n'))
                if (line.StartsWith("Pages:"))
                    return int.Parse(line.Substring(6).Trim());
            return 0;
        }

        static string Execute(string program, string arguments, string folder, Action<ProcessStartInfo> setup)
        {
            var start = new ProcessStartInfo(program, arguments)
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            setup(start);
            using (Process process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output + error.Result;
            }
        }

        static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "pdfcreator-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
