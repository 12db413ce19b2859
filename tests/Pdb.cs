/*
 * Helpers shared by the tests: Data finds a sample input beside the test binaries, Run starts the
 * built pdbedit.dll through dotnet in a given working folder and gathers everything it prints, and
 * Atoms parses ATOM and HETATM lines by fixed columns into PdbAtom records.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace pdbedit.Tests
{
    // One ATOM or HETATM record, read at the fixed PDB columns.
    record PdbAtom(string Record, int Serial, string Name, string Residue, char Chain, int Seq, char ICode,
                   double X, double Y, double Z, double Occupancy, double BFactor, string Element)
    {
        /// <summary>
        /// Euclidean distance between the two atoms' coordinates.
        /// </summary>
        public double DistanceTo(PdbAtom o) => Math.Sqrt((X - o.X) * (X - o.X) + (Y - o.Y) * (Y - o.Y) + (Z - o.Z) * (Z - o.Z));
    }

    static class Pdb
    {
        /// <summary>
        /// Builds the path only; it does not check that the file exists.
        /// </summary>
        public static string Data(string name) => Path.Combine(AppContext.BaseDirectory, "data", name);

        // Runs the built program as `dotnet pdbedit.dll args` in workDir and returns what it printed.
        public static string Run(string workDir, params string[] args)
        {
            // Standard input is redirected as well, so the program gets a pipe instead of the test
            // runner's console.
            var start = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = workDir,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // ArgumentList quotes each argument separately, so paths with spaces stay single
            // arguments.
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "pdbedit.dll"));
            foreach (string a in args)
                start.ArgumentList.Add(a);
            using Process p = Process.Start(start)!;
            // Reading stderr asynchronously while stdout is read synchronously keeps either pipe
            // from filling up and stalling the program.
            var error = p.StandardError.ReadToEndAsync();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output + error.Result;
        }

        static double Num(string line, int start, int length) =>
            double.Parse(line.Substring(start, length), CultureInfo.InvariantCulture);

        /// <summary>
        /// Substring throws on lines shorter than 78 characters; int.Parse accepts the padding
        /// spaces of the serial and residue number columns.
        /// </summary>
        public static List<PdbAtom> Atoms(string path) =>
            File.ReadAllLines(path)
                .Where(l => l.StartsWith("ATOM") || l.StartsWith("HETATM"))
                .Select(l => new PdbAtom(l.Substring(0, 6).Trim(), int.Parse(l.Substring(6, 5)), l.Substring(12, 4).Trim(),
                    l.Substring(17, 3).Trim(), l[21], int.Parse(l.Substring(22, 4)), l[26],
                    Num(l, 30, 8), Num(l, 38, 8), Num(l, 46, 8), Num(l, 54, 6), Num(l, 60, 6), l.Substring(76, 2).Trim()))
                .ToList();
    }
}
