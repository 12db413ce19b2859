/*
 * Drives the built command-line program end to end: each test runs one command in a fresh
 * temporary folder through Pdb.Run, then parses what it wrote under "out" and compares it with
 * values computed from the input atoms. Atoms from two.pdb are parsed once into static lists that
 * all tests share. Folders come from NewFolder, are recorded in the instance list, and are removed
 * in Dispose; xUnit makes a new instance per test, so each test cleans up only its own folders.
 * Most checks compare serial sequences, so they test atom order as well as membership.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace pdbedit.Tests
{
    public class JobTests : IDisposable
    {
        /// <summary>
        /// Two holds every ATOM and HETATM record of two.pdb. TwoAtoms drops the HETATM records, so
        /// the ligand used by the ligand test never enters protein comparisons.
        /// </summary>
        static readonly List<PdbAtom> Two = Pdb.Atoms(Pdb.Data("two.pdb"));
        static readonly List<PdbAtom> TwoAtoms = Two.Where(a => a.Record == "ATOM").ToList();

        /// <summary>
        /// Every folder made by NewFolder, kept so that Dispose can delete it.
        /// </summary>
        readonly List<string> folders = new List<string>();

        /// <summary>
        /// Creates a uniquely named temporary subdirectory with the prefix "pdbedit", records it,
        /// and returns its full path.
        /// </summary>
        string NewFolder()
        {
            folders.Add(Directory.CreateTempSubdirectory("pdbedit").FullName);
            return folders.Last();
        }

        /// <summary>
        /// Deletes recursively, because commands write nested output such as out/two/two_1_2.
        /// </summary>
        public void Dispose()
        {
            foreach (string folder in folders)
                Directory.Delete(folder, true);
        }

        // Runs one command on an input in a fresh folder, with the output folder "out" in it.
        (string Work, string Out, string Printed) Job(string input, params string[] command)
        {
            // A fresh folder per call keeps the outputs of separate runs, including runs inside
            // one test, from mixing.
            string work = NewFolder();
            // The argument order is the input path, then the output folder "out" relative to the
            // working folder, then the command and its own arguments; Printed is stdout followed
            // by stderr.
            string printed = Pdb.Run(work, new[] { input, "out" }.Concat(command).ToArray());
            return (work, Path.Combine(work, "out"), printed);
        }

        // Runs one command on two.pdb and reads the "two.pdb" that it writes.
        List<PdbAtom> TwoOut(params string[] command) => Pdb.Atoms(Path.Combine(Job(Pdb.Data("two.pdb"), command).Out, "two.pdb"));

        /// <summary>
        /// Single throws unless exactly one CA exists for that chain and number with a blank
        /// insertion code, so this rejects residues such as 4A.
        /// </summary>
        static PdbAtom CA(char chain, int seq) => TwoAtoms.Single(a => a.Chain == chain && a.Seq == seq && a.ICode == ' ' && a.Name == "CA");

        /// <summary>
        /// Passes when actual lies in the closed range around expected; with the default tolerance,
        /// an expected 1.000 accepts 0.994 through 1.006.
        /// </summary>
        static void Near(double expected, double actual, double tolerance = 0.006) =>
            Assert.InRange(actual, expected - tolerance, expected + tolerance);

        /// <summary>
        /// Matches the residue by chain, number and insertion code together, so residues 4 and 4A
        /// are told apart.
        /// </summary>
        static PdbAtom Find(IEnumerable<PdbAtom> atoms, PdbAtom like, string name) =>
            atoms.Single(a => a.Chain == like.Chain && a.Seq == like.Seq && a.ICode == like.ICode && a.Name == name);

        /// <summary>
        /// Comparing serial sequences checks which atoms were written and also their order.
        /// </summary>
        static IEnumerable<int> Serials(IEnumerable<PdbAtom> atoms) => atoms.Select(a => a.Serial);

        // Insertion codes resolved as -sselecticode does: residue 4 stays and 4A goes; 5A, the only residue 5, stays.
        static List<(char, int, char)> AssertICodesResolved(List<PdbAtom> atoms)
        {
            // One (chain, number, insertion code) triple per residue; the list is returned so that
            // callers can assert more about it.
            var residues = atoms.Select(a => (a.Chain, a.Seq, a.ICode)).Distinct().ToList();
            Assert.Contains(('A', 4, ' '), residues);
            Assert.DoesNotContain(('A', 4, 'A'), residues);
            Assert.Contains(('A', 5, 'A'), residues);
            return residues;
        }

        /// <summary>
        /// Walks up from the test binary folder until it finds "read me.txt", then runs -h with
        /// that folder as the working directory.
        /// </summary>
        [Fact]
        public void HelpPrintsTheReadMeFromTheFolderItStartsIn()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "read me.txt")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar))!;
            string printed = Pdb.Run(root, "-h");
            Assert.Contains("-getchains", printed);
            Assert.Contains("-trimnmr", printed);
        }

        [Fact]
        public void GetChainsWritesOnlyTheChosenChain()
        {
            // The output file is named after the input file and the chosen chains, as "two A
            // chains.pdb".
            var run = Job(Pdb.Data("two.pdb"), "-getchains", "A");
            Assert.Contains("sucessful!", run.Printed);
            var atoms = Pdb.Atoms(Path.Combine(run.Out, "two A chains.pdb"));
            Assert.Equal(Serials(TwoAtoms.Where(a => a.Chain == 'A')), Serials(atoms));
        }

        [Fact]
        public void DeleteHLeavesNoHydrogen()
        {
            // TwoOut reads out/two.pdb, the file these commands write under the input's own name.
            var atoms = TwoOut("-deleteh");
            // Hydrogen is identified by the element column, not by the atom name.
            Assert.Equal(Serials(TwoAtoms.Where(a => a.Element != "H")), Serials(atoms));
        }

        [Fact]
        public void SSelectICodeKeepsTheFirstResidueOfEachSerial()
        {
            AssertICodesResolved(TwoOut("-sselecticode"));
        }

        [Fact]
        public void DSelectICodeKeepsOnlyBlankInsertionCodes()
        {
            // Every residue with a non-blank insertion code must go, so 4A and 5A both disappear,
            // unlike with -sselecticode.
            var atoms = TwoOut("-dselecticode");
            Assert.Equal(Serials(TwoAtoms.Where(a => a.ICode == ' ')), Serials(atoms));
        }

        [Fact]
        public void DivToMolWritesOneFileForEachMolecule()
        {
            // two.pdb splits into one molecule per chain here, so exactly two files are expected
            // and no others.
            var run = Job(Pdb.Data("two.pdb"), "-divtomol");
            Assert.Equal(2, Directory.GetFiles(run.Out).Length);
            foreach (char chain in "AB")
            {
                var atoms = Pdb.Atoms(Path.Combine(run.Out, "two " + chain + " chains.pdb"));
                Assert.Equal(Serials(TwoAtoms.Where(a => a.Chain == chain)), Serials(atoms));
            }
        }

        [Fact]
        public void SelectMolByNameWritesThatMoleculesChains()
        {
            // The name filter "lyso" must pick out chain A's molecule and write only that one
            // file.
            var run = Job(Pdb.Data("two.pdb"), "-selectmol", "name=lyso");
            string file = Assert.Single(Directory.GetFiles(run.Out));
            Assert.Equal("two A chains.pdb", Path.GetFileName(file));
            Assert.Equal(Serials(TwoAtoms.Where(a => a.Chain == 'A')), Serials(Pdb.Atoms(file)));
        }

        [Fact]
        public void SelectMolByIdTakesTheWholeNumber()
        {
            // Expects only the file for chain J, which shows that the full value 10 is used as the
            // id.
            var run = Job(Pdb.Data("tenmol.pdb"), "-selectmol", "id=10");
            string file = Assert.Single(Directory.GetFiles(run.Out));
            Assert.Equal("tenmol J chains.pdb", Path.GetFileName(file));
            // Joining every atom's chain and expecting "J" means the written file holds exactly
            // one atom, on chain J.
            Assert.Equal("J", string.Concat(Pdb.Atoms(file).Select(a => a.Chain)));
        }

        [Fact]
        public void ChangeLabelShiftsEveryAtom()
        {
            // The three numbers are added to x, y and z. The 0.0005 tolerance allows for rounding
            // to the three decimals of the coordinate columns.
            var atoms = TwoOut("-changelabel", "1", "2", "3");
            Assert.Equal(TwoAtoms.Count, atoms.Count);
            // Zip pairs atoms by position, so this relies on the output keeping the input order;
            // the counts are checked just above.
            foreach (var (a, b) in TwoAtoms.Zip(atoms))
            {
                Near(a.X + 1, b.X, 0.0005);
                Near(a.Y + 2, b.Y, 0.0005);
                Near(a.Z + 3, b.Z, 0.0005);
            }
        }

        [Fact]
        public void PreDockingDeletesHydrogenAndResolvesInsertionCodes()
        {
            var atoms = TwoOut("-predocking");
            Assert.DoesNotContain(atoms, a => a.Element == "H");
            AssertICodesResolved(atoms);
        }

        [Fact]
        public void RosettaPreDockingWritesEachPairOfMoleculesWithItsOptionFiles()
        {
            // Each pair of molecules i and j gets its own folder, out/<input name>/<input
            // name>_i_j.
            string pair = Path.Combine(Job(Pdb.Data("two.pdb"), "-rosetta-predocking").Out, "two", "two_1_2");
            string pdb = Assert.Single(Directory.GetFiles(pair, "*.pdb"));
            var atoms = Pdb.Atoms(pdb);
            // Distinct keeps first-seen order, so "AB" also requires chain A to come before chain
            // B.
            Assert.Equal("AB", string.Concat(atoms.Select(a => a.Chain).Distinct()));
            Assert.DoesNotContain(atoms, a => a.Element == "H");
            // With more molecules, each pair's file is still named after its own two.
            string ten = Path.Combine(Job(Pdb.Data("tenmol.pdb"), "-rosetta-predocking").Out, "tenmol", "tenmol_1_3");
            Assert.Equal("tenmol_ONEMOL_THREEMOL.pdb", Path.GetFileName(Assert.Single(Directory.GetFiles(ten, "*.pdb"))));
            // Both option files in each pair folder must name the partners and give the pair's PDB
            // file as a path from the working folder.
            foreach (string options in new[] { "PreDocking", "Docking" })
            {
                var lines = File.ReadAllLines(Path.Combine(pair, options));
                Assert.Contains("-partners A_B", lines);
                // The path uses forward slashes and starts with "out", the output folder as it was
                // given on the command line.
                Assert.Contains("-s out/two/two_1_2/" + Path.GetFileName(pdb), lines);
                Assert.Contains("-s out/tenmol/tenmol_1_3/tenmol_ONEMOL_THREEMOL.pdb", File.ReadAllLines(Path.Combine(ten, options)));
            }
        }

        [Fact]
        public void GetDistanceListsAtomPairsOfDifferentChainsWithinTheLimit()
        {
            // The expected line count is a brute-force count of chain A against chain B atom pairs
            // at distance 4 or less, so each such pair must be listed exactly once.
            var lines = File.ReadAllLines(Path.Combine(Job(Pdb.Data("two.pdb"), "-getdistance", "4").Out, "Distance_two.dis"));
            int within = TwoAtoms.Where(a => a.Chain == 'A').Sum(a => TwoAtoms.Count(b => b.Chain == 'B' && a.DistanceTo(b) <= 4));
            Assert.Equal(within, lines.Length);
            // Each line names both atoms with their residues and serials; the distance follows the
            // last ';'.
            string line = Assert.Single(lines, l => l.StartsWith("Chain:A,Residue:(2)ALA,Atom:(5)N;Chain:B,Residue:(2)THR,Atom:(46)C;"));
            double expected = TwoAtoms.Single(a => a.Serial == 5).DistanceTo(TwoAtoms.Single(a => a.Serial == 46));
            // The 1e-9 tolerance requires the printed distance to keep nearly full double
            // precision, not rounded coordinates.
            Near(expected, double.Parse(line.Substring(line.LastIndexOf(';') + 1), CultureInfo.InvariantCulture), 1e-9);
        }

        [Fact]
        public void InteractionListsResiduePairsInContact()
        {
            var lines = File.ReadAllLines(Path.Combine(Job(Pdb.Data("two.pdb"), "-interaction").Out, "Distance_two.dis"));
            // The text before "distance=" identifies each residue pair. The expected array fixes
            // both which pairs appear and their order, including A 4A VAL against B 5 MSE.
            Assert.Equal(new[] { "A,1,GLY;B,1,SER;", "A,2,ALA;B,2,THR;", "A,3,SER;B,3,VAL;", "A,4,LEU;B,4,ILE;", "A,4,VAL;B,5,MSE;" },
                         lines.Select(l => l.Substring(0, l.IndexOf("distance="))));
            // This is the closest atom-to-atom distance between residues A2 and B2, which is the
            // second line; the value follows '=' and has a trailing '.' trimmed off.
            double closest = TwoAtoms.Where(a => a.Chain == 'A' && a.Seq == 2).Min(a => TwoAtoms.Where(b => b.Chain == 'B' && b.Seq == 2).Min(a.DistanceTo));
            Near(closest, double.Parse(lines[1].Split('=')[1].TrimEnd('.'), CultureInfo.InvariantCulture), 1e-9);
        }

        [Fact]
        public void LigInteractionPutsTheLigandDistanceInOccupancy()
        {
            // The ligand is the first HETATM record in two.pdb.
            var zinc = Two.First(a => a.Record == "HETATM");
            var atoms = TwoOut("-liginteraction");
            Assert.Equal(TwoAtoms.Count, atoms.Count);
            foreach (var (a, b) in TwoAtoms.Zip(atoms))
            {
                double d = a.DistanceTo(zinc);
                // Occupancy always gets the distance to the ligand, while B-factor keeps it only
                // up to 4.5 and is 0 beyond that; an atom at 3.2 gets 3.2 in both, and an atom at
                // 7.0 gets 7.0 and 0.
                Near(d, b.Occupancy);
                Near(d <= 4.5 ? d : 0, b.BFactor);
            }
            // Requires atoms on both sides of the 4.5 cutoff, so both branches are exercised.
            Assert.Contains(atoms, a => a.BFactor > 0);
            Assert.Contains(atoms, a => a.BFactor == 0);
        }

        [Fact]
        public void SSCADistanceWritesNeighbourCADistancesOfHelicesAndSheets()
        {
            var lines = File.ReadAllLines(Path.Combine(Job(Pdb.Data("two.pdb"), "-sscadistance").Out, "two SecondaryStructure.cadis"));
            // One neighbouring CA pair from each chain, formatted to three decimals just as the
            // program writes them.
            Assert.Contains(string.Format(CultureInfo.InvariantCulture, "A,1,GLY;2,ALA;Distance:{0:F3}", CA('A', 1).DistanceTo(CA('A', 2))), lines);
            Assert.Contains(string.Format(CultureInfo.InvariantCulture, "B,3,VAL;4,ILE;Distance:{0:F3}", CA('B', 3).DistanceTo(CA('B', 4))), lines);
            Assert.Contains(lines, l => l.StartsWith("All helix's min="));
            Assert.Contains(lines, l => l.StartsWith("All sheet's min="));
        }

        [Fact]
        public void SSCADistanceOnAHelixOnlyFileWritesTheHelixSummary()
        {
            // nmr.pdb gives a file with helices and no sheets, so only the helix summary line may
            // appear.
            var run = Job(Pdb.Data("nmr.pdb"), "-sscadistance");
            Assert.Contains("sucessful!", run.Printed);
            var lines = File.ReadAllLines(Path.Combine(run.Out, "nmr SecondaryStructure.cadis"));
            Assert.Contains(lines, l => l.StartsWith("All helix's min="));
            Assert.DoesNotContain(lines, l => l.StartsWith("All sheet's min="));
        }

        [Fact]
        public void CAParaMoveToZeroMovesEachResidueToItsCA()
        {
            // Every atom is shifted by minus its own residue's CA position, which puts each CA at
            // the origin.
            var atoms = TwoOut("-caparamovetozero");
            foreach (var (a, b) in TwoAtoms.Zip(atoms))
            {
                var ca = Find(TwoAtoms, a, "CA");
                Near(a.X - ca.X, b.X, 0.0005);
                Near(a.Y - ca.Y, b.Y, 0.0005);
                Near(a.Z - ca.Z, b.Z, 0.0005);
            }
        }

        [Fact]
        public void RevAllResidueTurnsEachResidueIntoItsOwnFrame()
        {
            // The three names choose the frame: the CA goes to the origin, the C onto the positive
            // x axis, and the N into the xy plane.
            var atoms = TwoOut("-revallresidue", "CA", "C", "N");
            Assert.Equal(TwoAtoms.Count, atoms.Count);
            foreach (var (a, b) in TwoAtoms.Zip(atoms))
            {
                // A turn about the residue's CA keeps every atom's distance from it.
                Near(a.DistanceTo(Find(TwoAtoms, a, "CA")), Math.Sqrt(b.X * b.X + b.Y * b.Y + b.Z * b.Z), 0.003);
                if (b.Name == "C")
                {
                    Assert.True(b.X > 0);
                    Near(0, b.Y, 0.0005);
                    Near(0, b.Z, 0.0005);
                }
                if (b.Name == "N")
                    Near(0, b.Z, 0.0005);
            }
        }

        [Fact]
        public void DivByResidueWritesOneFileForEachStandardResidue()
        {
            // Output goes to out/two, with one file for each of 20 standard residue names.
            string folder = Path.Combine(Job(Pdb.Data("two.pdb"), "-divbyresidue").Out, "two");
            Assert.Equal(20, Directory.GetFiles(folder).Length);
            Assert.Equal(Serials(TwoAtoms.Where(a => a.Residue == "SER")), Serials(Pdb.Atoms(Path.Combine(folder, "two SER.pdb"))));
            // Atoms would throw if the file were missing, so this also checks that an empty HIS
            // file is written.
            Assert.Empty(Pdb.Atoms(Path.Combine(folder, "two HIS.pdb")));
        }

        [Fact]
        public void GetAminoPairWritesBackbonePairsInTheHeadFrameAndCounts()
        {
            // outinfo.txt holds one "pair:count" line per residue pair, followed by a last line
            // with the total.
            var run = Job(Pdb.Data("two.pdb"), "-getaminopair");
            var counts = File.ReadAllLines(Path.Combine(run.Out, "outinfo.txt"));
            // Counts consecutive residues per chain as distinct residues minus one, with 4 and 4A
            // counted separately; a chain of five residues adds 4.
            int neighbours = TwoAtoms.GroupBy(a => a.Chain).Sum(c => c.Select(a => (a.Seq, a.ICode)).Distinct().Count() - 1);
            Assert.Equal(neighbours.ToString(), counts.Last());
            Assert.Contains("GLYALA:1", counts);
            var pair = Pdb.Atoms(Path.Combine(run.Out, "GLYALA.pdb"));
            // Backbone N, CA, C and O of the head residue come first, then those of the tail
            // residue.
            Assert.Equal(new[] { "N", "CA", "C", "O", "N", "CA", "C", "O" }, pair.Select(a => a.Name));
            // The head CA is checked through its coordinate sum, and the head C must lie on the x
            // axis.
            Near(0, pair[1].X + pair[1].Y + pair[1].Z, 0.0005);
            Near(0, pair[2].Y, 0.0005);
            Near(0, pair[2].Z, 0.0005);
            // With the head CA at the origin, the tail CA's distance from the origin must equal
            // the CA–CA distance in the input.
            Near(CA('A', 1).DistanceTo(CA('A', 2)), Math.Sqrt(pair[5].X * pair[5].X + pair[5].Y * pair[5].Y + pair[5].Z * pair[5].Z), 0.003);
            // Residues 4 and 4A share a serial, so LEU-VAL is no valid pair.
            Assert.Empty(Pdb.Atoms(Path.Combine(run.Out, "LEUVAL.pdb")));
        }

        [Fact]
        public void GetAminoPairDisWritesTheTailCASquaredDistances()
        {
            // This variant writes only the two CA atoms of each pair, plus a .dis file.
            string output = Job(Pdb.Data("two.pdb"), "-getaminopair_dis").Out;
            var pair = Pdb.Atoms(Path.Combine(output, "GLYALA.pdb"));
            Assert.Equal(new[] { "CA", "CA" }, pair.Select(a => a.Name));
            // The second line of the .dis file is read as whitespace-separated numbers.
            var values = File.ReadAllLines(Path.Combine(output, "GLYALA.dis"))[1]
                .Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            // The first value is the tail CA's squared distance from the x axis. The wider 0.01
            // tolerance covers coordinates that were rounded to three decimals before being
            // squared.
            Near(pair[1].Y * pair[1].Y + pair[1].Z * pair[1].Z, values[0], 0.01);
            Near(Math.Pow(CA('A', 1).DistanceTo(CA('A', 2)), 2), values[1], 0.0001);
        }

        [Fact]
        public void GetCAChainOnAFolderKeepsTheCAAtomsOfEveryFile()
        {
            // The input is a folder with two files; each must produce an output file of the same
            // name under out.
            string work = NewFolder();
            Directory.CreateDirectory(Path.Combine(work, "in"));
            foreach (string name in new[] { "two.pdb", "tenmol.pdb" })
                File.Copy(Pdb.Data(name), Path.Combine(work, "in", name));
            Assert.Contains("sucessful!", Pdb.Run(work, "in", "out", "-getcachain"));
            foreach (string name in new[] { "two.pdb", "tenmol.pdb" })
            {
                // Only ATOM records named CA are expected, so HETATM records are left out.
                var input = Pdb.Atoms(Pdb.Data(name)).Where(a => a.Record == "ATOM" && a.Name == "CA");
                Assert.Equal(Serials(input), Serials(Pdb.Atoms(Path.Combine(work, "out", name))));
            }
        }

        [Fact]
        public void GetLDepthScoresEachAtomAndGivesItsResidueTheCAScore()
        {
            // The output name carries the mode and pattern. Occupancy holds each atom's score, and
            // B-factor holds the score of its residue's CA.
            var atoms = Pdb.Atoms(Path.Combine(Job(Pdb.Data("two.pdb"), "-getldepth", "atom-atom", "global").Out, "two_atom-atom_global.pdb"));
            Assert.Equal(TwoAtoms.Count, atoms.Count);
            // The score is 1 less the length of the summed unit vectors to the chain's other atoms, over their count plus one.
            var ca = TwoAtoms.Single(a => a.Serial == 2);
            // The distance filter drops the CA itself; with two other atoms in opposite directions
            // the unit vectors cancel and the score is 1 - 0/3 = 1.
            var others = TwoAtoms.Where(a => a.Chain == 'A' && a.DistanceTo(ca) > 0).ToList();
            double x = others.Sum(a => (a.X - ca.X) / a.DistanceTo(ca));
            double y = others.Sum(a => (a.Y - ca.Y) / a.DistanceTo(ca));
            double z = others.Sum(a => (a.Z - ca.Z) / a.DistanceTo(ca));
            Near(1 - Math.Sqrt(x * x + y * y + z * z) / (others.Count + 1), atoms.Single(a => a.Serial == 2).Occupancy);
            // Exact equality, since the B-factor must be the same written value as the CA's
            // occupancy.
            foreach (var a in atoms)
                Assert.Equal(Find(atoms, a, "CA").Occupancy, a.BFactor);

            // With the residue-atom mode and local radius 8, the file name gains the radius and
            // only the CA atoms are written.
            var local = Pdb.Atoms(Path.Combine(Job(Pdb.Data("two.pdb"), "-getldepth", "residue-atom", "local", "8").Out, "two_residue-atom_local8.pdb"));
            Assert.Equal(Serials(TwoAtoms.Where(a => a.Name == "CA")), Serials(local));
        }

        [Fact]
        public void RewriteAllChainWritesTheCleanedCompleteResiduesAndTheHetatmRecords()
        {
            // TwoOut reads the rewritten file; hydrogens must be removed and insertion codes
            // resolved as for -sselecticode.
            var atoms = TwoOut("-rewriteallchain");
            Assert.DoesNotContain(atoms, a => a.Element == "H");
            // GLU A 6 has no O atom.
            Assert.DoesNotContain(('A', 6, ' '), AssertICodesResolved(atoms));
            // Record equality compares all thirteen fields, so the HETATM lines must come through
            // unchanged and in order.
            Assert.Equal(Two.Where(a => a.Record == "HETATM"), atoms.Where(a => a.Record == "HETATM"));
        }

        [Fact]
        public void GetLRadiusPrintsOneRadiusForEachChain()
        {
            // Prints one radius per chain and then "sucessful!"; splitting on newlines and
            // dropping empty entries gives one entry per printed line.
            var printed = Job(Pdb.Data("two.pdb"), "-getlradius").Printed.Split('\n', StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("sucessful!", printed.Last());
            Assert.Equal(2, printed.Length - 1);
            Assert.All(printed.SkipLast(1), r => Assert.True(double.Parse(r, CultureInfo.InvariantCulture) > 0));
        }

        [Fact]
        public void GetPdbSeqWritesOneLetterSequences()
        {
            // Both 4 LEU and 4A VAL appear in chain A, and chain B's MSE is written as X.
            var lines = File.ReadAllLines(Path.Combine(Job(Pdb.Data("two.pdb"), "-getpdbseq").Out, "two.fasta"));
            Assert.Equal(new[] { ">A", "GASLVKE", ">B", "STVIX" }, lines);
        }

        [Fact]
        public void TrimNmrKeepsEachResidueOfTheFirstModelOnce()
        {
            var input = Pdb.Atoms(Pdb.Data("nmr.pdb"));
            var atoms = Pdb.Atoms(Path.Combine(Job(Pdb.Data("nmr.pdb"), "-trimnmr").Out, "nmr.pdb"));
            // Model 1 holds the first half of the atoms; model 2 repeats its residues.
            Assert.Equal(Serials(input.Take(input.Count / 2)), Serials(atoms));
        }

        [Fact]
        public void ErrorPathsPrintTheirMessages()
        {
            // Each case runs in its own folder, and its message only has to appear somewhere in
            // the combined output.
            string two = Pdb.Data("two.pdb");
            var cases = new (string[] Args, string Message)[]
            {
                (new[] { "missing.pdb", "out", "-getchains", "A" }, "No input file or directory!"),
                (new[] { two, "out", "-getchains", "AZ" }, "The protein two doesn't contain Z chain"),
                (new[] { two, "out", "-selectmol", "id=7" }, "two doesn't have molecule which id is 7"),
                (new[] { two, "out", "-selectmol", "name=zzz" }, "two doesn't have molecule which name is zzz"),
                (new[] { two, "out", "-getldepth" }, "input mode and pattern argument"),
                (new[] { two, "out", "-getldepth", "atom-atom", "local" }, "input local R argument"),
                (new[] { two, "out", "-getldepth", "foo-atom", "global" }, "mode first argument is wrong!"),
                (new[] { two, "out", "-getldepth", "atom", "global" }, "mode first argument is wrong!"),
                (new[] { two, "out", "-getldepth", "atom-foo", "global" }, "mode last argument is wrong!"),
                (new[] { two, "out", "-getldepth", "atom-atom", "foo" }, "pattern argument is wrong!"),
                (new[] { two, "out", "-revallresidue", "CA", "C", "CB" }, "Residue two,GLY,1 doesn't contain CB Atom"),
            };
            foreach (var (args, message) in cases)
                Assert.Contains(message, Pdb.Run(NewFolder(), args));
        }
    }
}
