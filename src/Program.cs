/*
 * Reads PDB-format text files into nested value structs: a protein holds chains, chains hold
 * residues, residues hold atoms, and a message part holds header, sequence, helix, sheet, DBREF
 * and SEQADV data. It then runs one command, chosen by the third command-line argument, that
 * filters, moves, rotates, measures or rewrites those structures. Main parses args[0] (one file,
 * or every file in a directory) with FormatData and uses args[1] as the output directory. The
 * structs carry Queue references, so the CopyToNew* helpers rebuild the queues when an edit must
 * not reach the parsed data. OutputChains writes results back as fixed-column ATOM and HETATM
 * lines, and several helpers end the process on bad input instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace pdbedit
{
    class Program
    {
        /// <summary>
        /// Digit set used to test whether an atom name begins with a digit, as in "1HB". That case
        /// changes which character gives the element and how the name is aligned when written.
        /// </summary>
        private const string Number = "0123456789";
        /// <summary>
        /// One-letter codes in the same order as the ResName enum. GetPdbSeq maps a name to the
        /// letter at the same index, so GLY at index 0 gives 'G' and ILE at index 19 gives 'I'.
        /// </summary>
        private const string ResCharName = "GARSEVLNTHFMWKDQPCYI";

        //计算系统的差别，如果操作系统是windows则返回\，如果操作系统是unix则返回/
        static string GetPathSymbol()
        {
            // The platform enum name is lowercased and matched: names containing "win" give a
            // backslash and "unix" gives a slash. Any other platform name keeps the empty string.
            // Callers both append this value to directory paths and search file paths for it.
            string PathSymbol = "";
            string OperatingSystem = Environment.OSVersion.Platform.ToString().ToLower();
            if (OperatingSystem.Contains("win"))
                PathSymbol = "\\";
            else if (OperatingSystem.Contains("unix"))
                PathSymbol = "/";
            return PathSymbol;
        }

        //向量坐标
        private struct Vector3D
        {
            /// <summary>
            /// Plain value type. Every vector helper below receives copies and returns a new
            /// vector, so no caller's vector is ever changed in place.
            /// </summary>
            public double X;
            public double Y;
            public double Z;
        }

        //2个向量叉乘
        static Vector3D VectorCrossProduct(Vector3D VectorOne, Vector3D VectorTwo)
        {
            // Right-handed cross product, so the operand order sets the sign. For example,
            // (1,0,0)×(0,1,0) gives (0,0,1), and swapping the operands gives (0,0,-1). The
            // rotation code relies on this to fix which way the new Z axis points.
            Vector3D Product = new Vector3D()
            {
                X = VectorOne.Y * VectorTwo.Z - VectorOne.Z * VectorTwo.Y,
                Y = VectorOne.Z * VectorTwo.X - VectorOne.X * VectorTwo.Z,
                Z = VectorOne.X * VectorTwo.Y - VectorOne.Y * VectorTwo.X
            };
            return Product;
        }

        //2个向量点乘
        static double VectorMultiply(Vector3D VectorOne, Vector3D VectorTwo)
        {
            // Dot product. The rotation code uses it twice: once through CosVectorCrossAngle to
            // get axis cosines, and again to project each atom position onto a rotated axis.
            return VectorOne.X * VectorTwo.X + VectorOne.Y * VectorTwo.Y + VectorOne.Z * VectorTwo.Z;
        }

        //两个向量夹角的余弦值
        static double CosVectorCrossAngle(Vector3D VectorOne, Vector3D VectorTwo)
        {
            // A zero-length vector ends the whole process with exit status 0 instead of dividing
            // by zero. In the rotation code this happens when two of the three reference atoms
            // share a position or all three lie on one line, because the cross product is then
            // zero. Example: (1,1,0) against (1,0,0) gives 1/(√2·1) ≈ 0.707.
            if (VectorNorm(VectorOne) == 0 || VectorNorm(VectorTwo) == 0)
            {
                Console.WriteLine("One vector is zero");
                Environment.Exit(0);
            }
            return VectorMultiply(VectorOne, VectorTwo) / (VectorNorm(VectorOne) * VectorNorm(VectorTwo));
        }

        //向量的模
        static double VectorNorm(Vector3D VectorIn)
        {
            // Euclidean length. For example, (3,4,0) gives 5.
            return Math.Sqrt(VectorIn.X * VectorIn.X + VectorIn.Y * VectorIn.Y + VectorIn.Z * VectorIn.Z);
        }

        //向量相减
        static Vector3D VectorSubtract(Vector3D VectorOne, Vector3D VectorTwo)
        {
            // Component-wise first minus second. GetChainLDepth uses it to get the vector that
            // points from the atom being scored to each other atom.
            Vector3D VectorResult = new Vector3D()
            {
                X = VectorOne.X - VectorTwo.X,
                Y = VectorOne.Y - VectorTwo.Y,
                Z = VectorOne.Z - VectorTwo.Z
            };
            return VectorResult;
        }

        //向量相加
        static Vector3D VectorPlus(Vector3D VectorOne, Vector3D VectorTwo)
        {
            // Component-wise sum. GetChainLDepth uses it to add up unit vectors one at a time.
            Vector3D VectorResult = new Vector3D()
            {
                X = VectorOne.X + VectorTwo.X,
                Y = VectorOne.Y + VectorTwo.Y,
                Z = VectorOne.Z + VectorTwo.Z
            };
            return VectorResult;
        }

        //Atom类
        private struct Atom
        {
            /// <summary>
            /// The atom field keeps only the first character of the trimmed atom name, such as 'C'
            /// from "CA". The separate element field holds the parsed or derived chemical symbol.
            /// </summary>
            public char atom;//atom元素
            public string atomtype;//随元素出现
            public int atomserial;//原子编号
            public char altLoc;//变构标识
            /// <summary>
            /// Coordinates are parsed from the fixed coordinate columns. Every translation and
            /// rotation helper replaces them on copies.
            /// </summary>
            public double Xlaber, Ylaber, Zlaber;//原子坐标
            /// <summary>
            /// Occupancy and tempfactor are also used to carry computed values for output:
            /// Liginteraction writes ligand distances into them and GetChainLDepth writes depth
            /// scores. This lets OutputChains show the results in the normal PDB columns.
            /// </summary>
            public double occupancy;//占有率
            public double tempfactor;//热度因子
            public string element;//离子元素符
            public string charge;//电荷
        }

        //复制Atom
        static Atom CopyToNewAtom(Atom AtomIn)
        {
            // Every field is a value type or an immutable string, so this field-by-field copy
            // shares nothing with the source atom.
            Atom AtomResult = new Atom()
            {
                atom = AtomIn.atom,
                atomtype = AtomIn.atomtype,
                atomserial = AtomIn.atomserial,
                altLoc = AtomIn.altLoc,
                Xlaber = AtomIn.Xlaber,
                Ylaber = AtomIn.Ylaber,
                Zlaber = AtomIn.Zlaber,
                occupancy = AtomIn.occupancy,
                tempfactor = AtomIn.tempfactor,
                element = AtomIn.element,
                charge = AtomIn.charge
            };

            return AtomResult;
        }

        //Residue类
        private struct Residue
        {
            /// <summary>
            /// A plain struct copy of a Residue shares this atoms queue with the original. That is
            /// why CopyToNewResidue exists and why callers copy before calling Clear on the queue.
            /// </summary>
            public string residuename;//氨基酸名
            public int residueserial;//氨基酸序号
            public char iCode;//插入码
            /// <summary>
            /// Atoms are kept in file order. GetLDepthLig and WriteAminoPairPDB depend on that
            /// order when they match atoms by index.
            /// </summary>
            public Queue<Atom> atoms;//原子队列
        }

        //残基复制
        static Residue CopyToNewResidue(Residue ResidueIn)
        {
            // Copies the identity fields and builds a fresh atom queue. A null source queue stays
            // null, and an empty one becomes a new empty queue. Many callers copy and then call
            // atoms.Clear(), which only works when the source queue is not null.
            Residue ResidueResult = new Residue();
            ResidueResult.residuename = ResidueIn.residuename;
            ResidueResult.residueserial = ResidueIn.residueserial;
            ResidueResult.iCode = ResidueIn.iCode;

            // Keeping null distinct from empty lets the copy reproduce the source exactly,
            // including the default residue that GetResidue returns when no residue matches.
            if (ResidueIn.atoms != null)
            {
                ResidueResult.atoms = new Queue<Atom>();
                if (ResidueIn.atoms.Count() != 0)
                {
                    List<Atom> AtomsList = ResidueIn.atoms.ToList();
                    foreach (Atom AtomTemp in AtomsList)
                    {
                        Atom AtomResult = CopyToNewAtom(AtomTemp);
                        ResidueResult.atoms.Enqueue(AtomResult);
                    }
                }
            }

            return ResidueResult;
        }

        //Chain类
        private struct Chain
        {
            /// <summary>
            /// Chain identity is the single character from the chain-ID column. Several chains may
            /// share an ID when an entry lists several models.
            /// </summary>
            public char chainID;//链ID
            public Queue<Residue> residues;//残基队列
        }

        //链复制
        static Chain CopyToNewChain(Chain ChainIn)
        {
            // Rebuilds the residue queue and copies each residue through CopyToNewResidue, so the
            // new chain shares no queue at any level. A null residue queue stays null.
            Chain ChainResult = new Chain();
            ChainResult.chainID = ChainIn.chainID;

            if (ChainIn.residues != null)
            {
                ChainResult.residues = new Queue<Residue>();
                if (ChainIn.residues.Count() != 0)
                {
                    List<Residue> ResiduesList = ChainIn.residues.ToList();
                    foreach (Residue ResidueTemp in ResiduesList)
                    {
                        Residue ResidueResult = CopyToNewResidue(ResidueTemp);
                        ChainResult.residues.Enqueue(ResidueResult);
                    }
                }
            }

            return ChainResult;
        }

        //HetChain类
        private struct HetChain
        {
            /// <summary>
            /// Holds HETATM groups with the same Residue type as protein chains. Each group is
            /// stored as one residue in hetmols.
            /// </summary>
            public char chainID;//链ID
            public Queue<Residue> hetmols;//残基队列
        }
        //复制HetChain类
        static HetChain CopyToNewHetChain(HetChain HetChainIn)
        {
            // Same deep-copy rule as CopyToNewChain, applied to the HETATM groups.
            HetChain HetChainResult = new HetChain();
            HetChainResult.chainID = HetChainIn.chainID;
            if (HetChainIn.hetmols != null)
            {
                HetChainResult.hetmols = new Queue<Residue>();
                if (HetChainIn.hetmols.Count() != 0)
                {
                    List<Residue> hetmolsList = HetChainIn.hetmols.ToList();
                    foreach (Residue hetmolTemp in hetmolsList)
                    {
                        Residue ResidueResult = CopyToNewResidue(hetmolTemp);
                        HetChainResult.hetmols.Enqueue(ResidueResult);
                    }

                }
            }
            return HetChainResult;
        }

        /// <summary>
        /// Built from COMPND records. ChainsInfo is the molecule's chain letters joined with no
        /// separators, and it is passed directly to SelectChains as a selection string.
        /// </summary>
        struct Molecule
        {
            public int MoleculeID;
            public string MoleculeName;
            /// <summary>
            /// For example, a CHAIN value of "A, C" is stored as "AC".
            /// </summary>
            public string ChainsInfo;
        }

        static Molecule CopyToNewMolecule(Molecule MoleculeIn)
        {
            // All three fields are a value type or strings, so this copy is complete.
            Molecule MoleculeResult = new Molecule()
            {
                MoleculeID = MoleculeIn.MoleculeID,
                MoleculeName = MoleculeIn.MoleculeName,
                ChainsInfo = MoleculeIn.ChainsInfo
            };
            return MoleculeResult;
        }

        //二级结构残基
        private struct SecondaryStructureResidue
        {
            /// <summary>
            /// Identifies a residue by name, chain, serial and insertion code without any atoms. It
            /// is filled from HELIX and SHEET record columns.
            /// </summary>
            public string residuename;//氨基酸名
            public char chainID;//链ID
            public int residueserial;//氨基酸序号
            public char iCode;//插入码
        }
        //复制
        static SecondaryStructureResidue CopyToNewSSResidue(SecondaryStructureResidue SSResidueIn)
        {
            // All fields are values or strings, so this copy is complete.
            SecondaryStructureResidue ssResidueResult = new SecondaryStructureResidue()
            {
                residuename = SSResidueIn.residuename,
                chainID = SSResidueIn.chainID,
                residueserial = SSResidueIn.residueserial,
                iCode = SSResidueIn.iCode
            };
            return ssResidueResult;
        }

        //StrandSection类
        private struct Strand
        {
            /// <summary>
            /// The three SecondaryStructureResidue fields for the current and previous registration
            /// are filled only when the registration columns of the SHEET line are not blank.
            /// </summary>
            public int StrandSerial;//Strand的序号,由序号确定Strand的组数量
            public SecondaryStructureResidue InitialResidue;//Strand开始的第一个残基
            public SecondaryStructureResidue TerminalResidue;//Strand最后一个残基
            /// <summary>
            /// The sense column parsed as a number. A blank column is stored as -2, which
            /// FormatData tests when it groups strands into sheets.
            /// </summary>
            public int sence;//鸡尾倒置
            public string CurrentAtomName;//鸡尾顺置中当前的原子名
            public SecondaryStructureResidue CurrentStrandResidue;//顺置的上一个残基
            /// <summary>
            /// The atom names are trimmed text from the registration part of the SHEET line.
            /// </summary>
            public string PreviousAtomName;//逆置中的原子名
            public SecondaryStructureResidue PreviousStrandResidue;//逆置的残基
        }

        static Strand CopyToNewStrand(Strand StrandIn)
        {
            // Each nested residue is copied through its own helper. These are all value types, so
            // a plain assignment would give the same result.
            Strand StrandResult = new Strand()
            {
                StrandSerial = StrandIn.StrandSerial,
                InitialResidue = CopyToNewSSResidue(StrandIn.InitialResidue),
                TerminalResidue = CopyToNewSSResidue(StrandIn.TerminalResidue),
                sence = StrandIn.sence,
                CurrentAtomName = StrandIn.CurrentAtomName,
                CurrentStrandResidue = CopyToNewSSResidue(StrandIn.CurrentStrandResidue),
                PreviousAtomName = StrandIn.PreviousAtomName,
                PreviousStrandResidue = CopyToNewSSResidue(StrandIn.PreviousStrandResidue)
            };
            return StrandResult;
        }

        //Sheet类
        private struct Sheet
        {
            /// <summary>
            /// SheetID is the trimmed sheet identifier. StrandNumber is the strand count read from
            /// the first SHEET line of that sheet.
            /// </summary>
            public string SheetID;//折叠片ID 
            public int StrandNumber;//折叠片中链的数量
            public Queue<Strand> StrandsOfSheet;//折叠片中的链
        }

        static Sheet CopyToNewSheet(Sheet SheetIn)
        {
            // The strand queue is rebuilt, not shared. A null queue stays null.
            Sheet SheetResult = new Sheet()
            {
                SheetID = SheetIn.SheetID,
                StrandNumber = SheetIn.StrandNumber
            };
            if (SheetIn.StrandsOfSheet != null)
            {
                SheetResult.StrandsOfSheet = new Queue<Strand>();
                if (SheetIn.StrandsOfSheet.Count() != 0)
                {
                    List<Strand> StrandsOfSheetList = SheetIn.StrandsOfSheet.ToList();
                    foreach (Strand StrandTemp in StrandsOfSheetList)
                    {
                        Strand StrandResult = CopyToNewStrand(StrandTemp);
                        SheetResult.StrandsOfSheet.Enqueue(StrandResult);
                    }
                }
            }
            return SheetResult;
        }

        //Helix类
        private struct Helix
        {
            /// <summary>
            /// Filled from one HELIX line by FormatData. GetHelixsResidues expands InitialResidue
            /// through TerminalResidue into real residues.
            /// </summary>
            public int HelixSerial;//Helix 的序号
            public string HelixID;
            public SecondaryStructureResidue InitialResidue;//Helix开始的第一个残基
            public SecondaryStructureResidue TerminalResidue;//Helix最后一个残基
            public int HelixClass;//Helix的类型
            public string Comment;//注释
            public int Length;//Helix中的残基个数
        }

        static Helix CopyToNewHelix(Helix HelixIn)
        {
            // Copies every field. The nested residues go through their copy helper.
            Helix HelixResult = new Helix()
            {
                HelixSerial = HelixIn.HelixSerial,
                HelixID = HelixIn.HelixID,
                InitialResidue = CopyToNewSSResidue(HelixIn.InitialResidue),
                TerminalResidue = CopyToNewSSResidue(HelixIn.TerminalResidue),
                HelixClass = HelixIn.HelixClass,
                Comment = HelixIn.Comment,
                Length = HelixIn.Length
            };
            return HelixResult;
        }

        //ChainSequence
        private struct ChainSeq
        {
            /// <summary>
            /// One entry per chain ID seen in SEQRES records, holding the residue names in the
            /// order they appear in the file.
            /// </summary>
            public char ChainId;//链的ID
            public Queue<string> ResidueName;//存储链的残基队列
        }

        //链队列复制
        static ChainSeq CopyToNewChainSeq(ChainSeq ChainSeqIn)
        {
            // The name queue is rebuilt so the copy shares no queue with the source. A null queue
            // stays null.
            ChainSeq ChainSeqResult = new ChainSeq();

            ChainSeqResult.ChainId = ChainSeqIn.ChainId;
            if (ChainSeqIn.ResidueName != null)
            {
                ChainSeqResult.ResidueName = new Queue<string>();
                if (ChainSeqIn.ResidueName.Count() != 0)
                {
                    List<string> NameList = ChainSeqIn.ResidueName.ToList();
                    foreach (string NameTemp in NameList)
                        ChainSeqResult.ResidueName.Enqueue(NameTemp);
                }
            }

            return ChainSeqResult;
        }

        //SEQADV
        private struct SEQADV
        {
            /// <summary>
            /// Holds one SEQADV line. The serial fields use -999 when their columns are blank.
            /// </summary>
            public string ResidueName;//residueName连接构建模型残基的Name
            public char ChainID;//实验链的ID
            /// <summary>
            /// -999 here means the serial column was blank. It is not a real residue number.
            /// </summary>
            public int ResidueSerial;//实验库(Uniprot)匹配的氨基酸序号
            public char ResidueiCode;//实验库序列中的插入码
            public string dbtype;//实验库的名字
            public string dbid;//实验序列编码
            public string dbResidueName;//实验库中构建模型残基的Name
            public int dbResidueSerial;//实验库中与构建模型残基的序号
            public string type;//对残基的描述
        }

        //复制SEQADV
        static SEQADV CopyToNewSEQADV(SEQADV seqadvIN)
        {
            // Field-by-field copy. All fields are values or strings.
            SEQADV seqadvout = new SEQADV()
            {
                ChainID = seqadvIN.ChainID,
                dbid = seqadvIN.dbid,
                dbResidueName = seqadvIN.dbResidueName,
                dbResidueSerial = seqadvIN.dbResidueSerial,
                dbtype = seqadvIN.dbtype,
                ResidueiCode = seqadvIN.ResidueiCode,
                ResidueName = seqadvIN.ResidueName,
                ResidueSerial = seqadvIN.ResidueSerial,
                type = seqadvIN.type
            };
            return seqadvout;
        }

        //DBREF common to all DBREF records
        private struct DBREF
        {
            /// <summary>
            /// Holds one DBREF line, split into the fixed-column fields below.
            /// </summary>
            public char chainID;//链ID
            public int beginPDB;//在实验库中起始的氨基酸序号
            public char beginPiCode;//实验库中起始的氨基酸序号的插入码
            public int endPDB;//在实验库中结束的氨基酸序号
            public char endPiCode;//实验库中结束的氨基酸序号的插入码
            public string dbtype;//实验库的名字
            public string dbid;//实验库中制定链的ID
            public string dbaccession;//实验库的编号
            public int beginSEQ;//起始的序列
            public char beginSiCode;//起始序列的插入码
            public int endSEQ;//结束的序列
            public char endSiCode;//结束序列的插入码
        }
        //复制DBREF
        static DBREF CopyToNewDBREF(DBREF dbrefIN)
        {
            // Field-by-field copy. All fields are values or strings.
            DBREF dbrefout = new DBREF()
            {
                beginPDB = dbrefIN.beginPDB,
                beginPiCode = dbrefIN.beginPiCode,
                beginSEQ = dbrefIN.beginSEQ,
                beginSiCode = dbrefIN.beginSiCode,
                chainID = dbrefIN.chainID,
                dbaccession = dbrefIN.dbaccession,
                dbid = dbrefIN.dbid,
                dbtype = dbrefIN.dbtype,
                endPDB = dbrefIN.endPDB,
                endPiCode = dbrefIN.endPiCode,
                endSEQ = dbrefIN.endSEQ,
                endSiCode = dbrefIN.endSiCode
            };
            return dbrefout;
        }

        //part(Header,Keywords,Title)
        private struct Message
        {
            /// <summary>
            /// FormatData starts Header, Title and KeyWord as null and fills them from their
            /// records. Title and KeyWord are built by appending continuation lines.
            /// </summary>
            public string Header;//蛋白质的简述
            public string Title;//蛋白质的全名
            public string KeyWord;//关于蛋白质的关键字
            public Queue<ChainSeq> ChainSequence;//存储Chain序列
            public Queue<Molecule> Molecules;//存储双蛋白和多蛋白复合体
            public Queue<Sheet> SheetSection;//存储折叠片区段的序列
            public Queue<Helix> HelixSection;//存储螺旋区段的序列
            public Queue<SEQADV> SEQADVS;//构建模型与实验数据的不同点
            public Queue<DBREF> DBREFS;//构建模型中链与实验数据库中链的对应关系
        }

        //复制Message
        static Message CopyToNewMessage(Message MessageIn)
        {
            // Copies the strings and rebuilds each queue with its element copy helper. A null
            // queue stays null, so a message created with new Message() copies without error.
            Message MessageResult = new Message();
            MessageResult.Header = MessageIn.Header;
            MessageResult.KeyWord = MessageIn.KeyWord;
            MessageResult.Title = MessageIn.Title;

            //复制Molecules
            if (MessageIn.Molecules != null)
            {
                MessageResult.Molecules = new Queue<Molecule>();
                if (MessageIn.Molecules.Count() != 0)
                {
                    List<Molecule> MoleculesList = MessageIn.Molecules.ToList();
                    foreach (Molecule MoleculeTemp in MoleculesList)
                    {
                        Molecule MolResult = CopyToNewMolecule(MoleculeTemp);
                        MessageResult.Molecules.Enqueue(MolResult);
                    }
                }
            }


            //复制helix section
            if (MessageIn.HelixSection != null)
            {
                MessageResult.HelixSection = new Queue<Helix>();
                if (MessageIn.HelixSection.Count() != 0)
                {
                    List<Helix> Helix = MessageIn.HelixSection.ToList();
                    foreach (Helix helixTemp in Helix)
                    {
                        Helix HelixResult = CopyToNewHelix(helixTemp);
                        MessageResult.HelixSection.Enqueue(HelixResult);
                    }

                }
            }

            //复制sheetsection
            if (MessageIn.SheetSection != null)
            {
                MessageResult.SheetSection = new Queue<Sheet>();
                if (MessageIn.SheetSection.Count() != 0)
                {
                    List<Sheet> Sheet = MessageIn.SheetSection.ToList();
                    foreach (Sheet sheetTemp in Sheet)
                    {
                        Sheet SheetResult = CopyToNewSheet(sheetTemp);
                        MessageResult.SheetSection.Enqueue(SheetResult);
                    }

                }
            }

            //复制ChainSequence
            if (MessageIn.ChainSequence != null)
            {
                MessageResult.ChainSequence = new Queue<ChainSeq>();
                if (MessageIn.ChainSequence.Count() != 0)
                {
                    List<ChainSeq> Chains = MessageIn.ChainSequence.ToList();
                    foreach (ChainSeq ChainTemp in Chains)
                    {
                        ChainSeq ChainResult = CopyToNewChainSeq(ChainTemp);
                        MessageResult.ChainSequence.Enqueue(ChainResult);
                    }

                }
            }

            //复制SEQADV
            if (MessageIn.SEQADVS != null)
            {
                MessageResult.SEQADVS = new Queue<SEQADV>();
                if (MessageIn.SEQADVS.Count != 0)
                {
                    List<SEQADV> SEQADVSL = MessageIn.SEQADVS.ToList();
                    foreach (SEQADV SEQTemp in SEQADVSL)
                    {
                        SEQADV SEQRESULT = CopyToNewSEQADV(SEQTemp);
                        MessageResult.SEQADVS.Enqueue(SEQRESULT);
                    }
                }
            }

            //复制DBREF
            if (MessageIn.DBREFS != null)
            {
                MessageResult.DBREFS = new Queue<DBREF>();
                if (MessageIn.DBREFS.Count != 0)
                {
                    List<DBREF> DBREFSL = MessageIn.DBREFS.ToList();
                    foreach (DBREF DBRTemp in DBREFSL)
                    {
                        DBREF DBRRESULT = CopyToNewDBREF(DBRTemp);
                        MessageResult.DBREFS.Enqueue(DBRRESULT);
                    }
                }
            }

            return MessageResult;
        }

        //回旋标签Protein
        private struct Protein
        {
            public string proteinname;//蛋白质名
            public Queue<Chain> chains;//存储Chain
            public Queue<HetChain> hetchains;//存储HetChain
            public Message proteinmessage;//存储Head
        }

        //复制Protein
        static Protein CopyToNewProtein(Protein ProteinIn)
        {
            // Copies the message and both chain collections in depth. Callers can then change or
            // clear the result's queues without touching the protein that was passed in.
            Protein ProteinOut = new Protein();
            ProteinOut.proteinname = ProteinIn.proteinname;
            ProteinOut.proteinmessage = CopyToNewMessage(ProteinIn.proteinmessage);

            //复制chains
            if (ProteinIn.chains != null)
            {
                ProteinOut.chains = new Queue<Chain>();
                if (ProteinIn.chains.Count() != 0)
                {
                    List<Chain> chains = ProteinIn.chains.ToList();
                    foreach (Chain ChainTemp in chains)
                    {
                        Chain ChainResult = CopyToNewChain(ChainTemp);
                        ProteinOut.chains.Enqueue(ChainResult);
                    }
                }
            }

            //复制hetchains
            if (ProteinIn.hetchains != null)
            {
                ProteinOut.hetchains = new Queue<HetChain>();
                if (ProteinIn.hetchains.Count() != 0)
                {
                    List<HetChain> Hetchains = ProteinIn.hetchains.ToList();
                    foreach (HetChain HetChainTemp in Hetchains)
                    {
                        HetChain HetChainResult = CopyToNewHetChain(HetChainTemp);
                        ProteinOut.hetchains.Enqueue(HetChainResult);
                    }
                }
            }


            return ProteinOut;
        }

        //热度标签
        static Queue<Double> GetTempfactor(Protein ProteinIn)
        {
            // Collects B-factors in chain, residue, atom order from protein chains only; HETATM
            // groups are not included. A protein with a null or empty chain queue gives an empty
            // queue.
            Queue<Double> tempfactors = new Queue<double>();

            if (ProteinIn.chains != null && ProteinIn.chains.Count() != 0)
            {
                foreach (Chain chainTemp in ProteinIn.chains)
                {
                    foreach (Residue residuetemp in chainTemp.residues)
                    {
                        foreach (Atom atomtemp in residuetemp.atoms)
                        {
                            tempfactors.Enqueue(atomtemp.tempfactor);
                        }
                    }
                }
            }
            return tempfactors;
        }

        //占有率标签
        static Queue<Double> GetOccupancy(Protein ProteinIn)
        {
            // Same walk as GetTempfactor, collecting occupancy values.
            Queue<Double> occupancys = new Queue<double>();

            if (ProteinIn.chains != null && ProteinIn.chains.Count() != 0)
            {
                foreach (Chain chainTemp in ProteinIn.chains)
                {
                    foreach (Residue residuetemp in chainTemp.residues)
                    {
                        foreach (Atom atomtemp in residuetemp.atoms)
                        {
                            occupancys.Enqueue(atomtemp.occupancy);
                        }
                    }
                }
            }
            return occupancys;
        }

        static Protein FormatData(string FullPath)
        {
            //从文件得到文本内容
            StreamReader DataReader = new StreamReader(FullPath);

            //定义保存数据的变量和临时变量
            //新建protein，protein包含chain和蛋白质信息
            Protein ProteinTemp = new Protein();
            // The protein name is the text after the last path separator with the last four
            // characters removed, which assumes the file ends in ".pdb". For example,
            // "/data/1abc.pdb" gives "1abc".
            int NumberOfSlash = FullPath.LastIndexOf(GetPathSymbol());
            ProteinTemp.proteinname = FullPath.Substring(NumberOfSlash + 1, FullPath.Length - NumberOfSlash - 1 - ".pdb".Length);
            // Every message queue is created here, so later Enqueue calls and downstream loops
            // never meet a null queue for a parsed file.
            ProteinTemp.proteinmessage.Molecules = new Queue<Molecule>();
            Molecule MoleculeTemp = new Molecule();
            ProteinTemp.proteinmessage.HelixSection = new Queue<Helix>();
            ProteinTemp.proteinmessage.SheetSection = new Queue<Sheet>();
            ProteinTemp.proteinmessage.ChainSequence = new Queue<ChainSeq>();
            ProteinTemp.proteinmessage.DBREFS = new Queue<DBREF>();
            ProteinTemp.proteinmessage.SEQADVS = new Queue<SEQADV>();
            //sheet section
            int flag = 2;
            // State for the sheet being built. flag starts at 2, meaning no strand has been read
            // yet. SheetID and strandnumber describe the open sheet, and StrandsOfSheet collects
            // its strands until the next sheet starts or the file ends.
            string SheetID = "";
            int strandnumber = -9999;
            Queue<Strand> StrandsOfSheet = new Queue<Strand>();

            //chain
            //存储chain数据的队列
            ProteinTemp.chains = new Queue<Chain>();

            //存储一条chain中的原子队列
            Queue<Atom> residueAtoms = new Queue<Atom>();

            //存储一个chain中残基的队列
            Queue<Residue> residues = new Queue<Residue>();

            //存储chain队列
            Queue<Chain> chainsTemp = new Queue<Chain>();

            //记录amino的serial，用来判断上一个氨基酸是否读取完整
            int serial = -9999;
            // serial starts at -9999, meaning no ATOM line has been seen. ResidueName, chainid and
            // icode together describe the residue whose atoms are collecting in residueAtoms.
            string ResidueName = "";
            //记录chainid，用于判断上一个chain是否已经读完
            char chainid = ' ';
            // '?' is a placeholder. The first ATOM line replaces it with its insertion-code
            // column.
            char icode = '?';

            //hetchain
            //存储hetchain数据的队列
            ProteinTemp.hetchains = new Queue<HetChain>();

            //存储一条hetchain中的原子队列
            Queue<Atom> hetA = new Queue<Atom>();

            //存储一个hetchain中残基的队列
            Queue<Residue> hetResidues = new Queue<Residue>();

            //存储HetChain残基队列
            Queue<HetChain> hetchainTemp = new Queue<HetChain>();

            //记录amino的serial，用来判断上一个氨基酸是否读取完整
            int hetserial = -9999;
            // The HETATM state mirrors the ATOM state. It is kept separate, so ATOM and HETATM
            // lines can be interleaved without mixing their residues.
            string hetResidueName = "";
            //记录chainid，用于判断上一个chain是否已经读完
            char hetchainid = ' ';
            char heticode = '?';


            //记录chain的sequence
            char CurrentSequence = ' ';
            // Collects residue names for the SEQRES chain now being read. CurrentSequence of ' '
            // means no SEQRES line has been seen yet.
            ChainSeq SequenceTemp = new ChainSeq();
            SequenceTemp.ResidueName = new Queue<string>();
            //开始读文件
            while (DataReader.Peek() > -1)
            {
                // Lines are read until Peek reports end of stream. Each line is tested against
                // every record type below, and ATOM, HELIX, SEQADV, DBREF and HETATM end the
                // iteration early with continue.
                string temp = DataReader.ReadLine();

                //容错处理,文件中数据错误
                if (temp.Trim().Length < 6)
                    continue;
                // The record name is the first six columns, trimmed; for example, "ATOM  " becomes
                // "ATOM". Lines with fewer than six non-blank characters were already skipped, so
                // Substring(0, 6) cannot run short.
                string Part = temp.Substring(0, 6).Trim();

                //HEADER部分
                if (Part.Length != 0 && Part == "HEADER")
                {
                    // Text from column 11 onward, with trailing spaces removed. If the file has
                    // several HEADER lines, the last one is kept.
                    ProteinTemp.proteinmessage.Header = temp.Substring(10).TrimEnd();
                }

                //TITLE部分
                if (Part.Length != 0 && Part == "TITLE")
                {
                    // TITLE continuation lines are joined with no separator. Appending to the
                    // initial null string gives just the appended text.
                    ProteinTemp.proteinmessage.Title += temp.Substring(10).TrimEnd();
                }

                //KEYWORD部分
                if (Part.Length != 0 && Part == "KEYWDS")
                {
                    ProteinTemp.proteinmessage.KeyWord += temp.Substring(10).TrimEnd();
                }

                //ChainSequence部分
                if (Part.Length != 0 && Part == "SEQRES")
                {
                    //第一次读到该项
                    if (CurrentSequence == ' ')
                    {
                        // The chain ID sits in column 12. The first SEQRES line opens the first
                        // sequence.
                        CurrentSequence = temp.ElementAt(11);
                        SequenceTemp.ChainId = temp.ElementAt(11);
                    }
                    //Chainid没有变化
                    if (CurrentSequence == temp.ElementAt(11))
                    {
                        // Residue names start at column 20 and are split on runs of spaces, so
                        // "ALA GLY SER" adds three entries.
                        string result = temp.Substring(19).Trim();
                        char[] split = { ' ' };
                        string[] Reresult = result.Split(split, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string ReresultTemp in Reresult)
                        {
                            SequenceTemp.ResidueName.Enqueue(ReresultTemp);
                        }
                    }
                    //Chainid变化
                    if (CurrentSequence != ' ' && CurrentSequence != temp.ElementAt(11))
                    {
                        // ChainSeq is a struct, so the queued copy keeps a reference to the old
                        // name queue. Assigning a new queue here, rather than clearing the old
                        // one, is what keeps the stored sequence intact when the next chain
                        // begins.
                        ProteinTemp.proteinmessage.ChainSequence.Enqueue(SequenceTemp);
                        SequenceTemp.ResidueName = new Queue<string>();
                        CurrentSequence = temp.ElementAt(11);
                        SequenceTemp.ChainId = temp.ElementAt(11);
                        string result = temp.Substring(19).Trim();
                        char[] split = { ' ' };
                        string[] Reresult = result.Split(split, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string ReresultTemp in Reresult)
                        {
                            SequenceTemp.ResidueName.Enqueue(ReresultTemp);
                        }
                    }
                }



                //以ATOM NUMBER CA LEU 3 SER类型开头的数据行
                if (Part.Length != 0 && Part == "ATOM")
                {
                    //截取并判断是否是新的链
                    if (chainid == ' ')
                    {
                        //截取chainid，用于判断识别是否是新的链
                        chainid = temp.ElementAt(21);
                    }
                    // A change in the chain-ID column (column 22) closes the open residue and the
                    // open chain. The new line's serial and name are recorded, and the new chain
                    // begins with this line's atom.
                    if (chainid != temp.ElementAt(21))
                    {
                        //将剩下的氨基酸原子数据存储至chain中
                        Residue ResidueTemp1 = new Residue();
                        // Atoms are copied into a new queue before residueAtoms is cleared.
                        // Storing residueAtoms itself would leave the saved residue empty after
                        // the Clear call.
                        ResidueTemp1.atoms = new Queue<Atom>();
                        ResidueTemp1.residuename = ResidueName;
                        ResidueTemp1.residueserial = serial;
                        ResidueTemp1.iCode = icode;
                        foreach (Atom ATemp in residueAtoms)
                        {
                            ResidueTemp1.atoms.Enqueue(ATemp);
                        }
                        residues.Enqueue(ResidueTemp1);
                        residueAtoms.Clear();

                        //设置残基类型和残基序列便于将后进的氨基酸原子数据正确的存储至我们需要的chain中

                        //存储之后再识别serial可能存在氨基酸序号为空格的情况
                        if (temp.Substring(22, 4).Trim().Length != 0)
                            serial = Convert.ToInt32(temp.Substring(22, 4));
                        else
                            serial = 0;
                        ResidueName = temp.Substring(17, 3).Trim();

                        //把存储好的氨基酸残基放入chain中
                        Chain Pchain1 = new Chain();
                        // Residues are copied for the same reason before residues.Clear(). The
                        // finished chain gets the chain ID that was open before this line.
                        Pchain1.residues = new Queue<Residue>();
                        Pchain1.chainID = chainid;
                        foreach (Residue RTemp1 in residues)
                        {
                            Pchain1.residues.Enqueue(RTemp1);
                        }
                        chainsTemp.Enqueue(Pchain1);
                        residues.Clear();

                        // Switching chainid only after the chain is stored makes sure the stored
                        // chain carries the ID its atoms were read under.
                        chainid = temp.ElementAt(21);
                    }


                    //识别是否是新的氨基酸
                    if (serial == -9999)
                    {
                        // The first ATOM line of the file sets the open residue. A blank serial
                        // column is stored as 0.
                        if (temp.Substring(22, 4).Trim().Length != 0)
                            serial = Convert.ToInt32(temp.Substring(22, 4));
                        else
                            serial = 0;
                        ResidueName = temp.Substring(17, 3).Trim();
                        icode = temp.ElementAt(26);
                    }

                    // A new residue starts when the trimmed serial columns (23–26) differ from the
                    // stored serial as text, or when the insertion code in column 27 changes. So
                    // 52 followed by 52A gives two residues. The non-empty check avoids storing a
                    // residue with no atoms right after a chain change.
                    if (residueAtoms.Count != 0 && (serial.ToString() != temp.Substring(22, 4).Trim() || icode != temp.ElementAt(26)))
                    {
                        //将氨基酸原子数据存储至残基中
                        Residue ResidueTemp1 = new Residue();
                        ResidueTemp1.atoms = new Queue<Atom>();
                        ResidueTemp1.residuename = ResidueName;
                        ResidueTemp1.residueserial = serial;
                        ResidueTemp1.iCode = icode;
                        foreach (Atom ATemp in residueAtoms)
                        {
                            ResidueTemp1.atoms.Enqueue(ATemp);
                        }
                        residues.Enqueue(ResidueTemp1);
                        residueAtoms.Clear();

                        //设置残基类型和残基序列便于将后进的氨基酸原子数据正确的存储至我们需要的chain中

                        //存储之后再识别serial可能存在氨基酸序号为空格的情况
                        if (temp.Substring(22, 4).Trim().Length != 0)
                            serial = Convert.ToInt32(temp.Substring(22, 4));
                        else
                            serial = 0;
                        ResidueName = temp.Substring(17, 3).Trim();
                    }

                    //开始截取temp获得原子数据
                    Atom AtomTemp = new Atom();
                    // Fixed ATOM columns: serial in 7–11, name in 13–16, altLoc in 17, and X, Y, Z
                    // in 8-wide fields across columns 31–54.
                    AtomTemp.atomserial = Convert.ToInt32(temp.Substring(6, 5));
                    AtomTemp.atomtype = temp.Substring(12, 4).Trim();
                    AtomTemp.altLoc = temp.ElementAt(16);
                    // Takes the first character of the trimmed name. For a name like "1HB" this
                    // gives the digit.
                    AtomTemp.atom = AtomTemp.atomtype.ElementAt(0);
                    AtomTemp.Xlaber = Convert.ToDouble(temp.Substring(30, 8));
                    AtomTemp.Ylaber = Convert.ToDouble(temp.Substring(38, 8));
                    AtomTemp.Zlaber = Convert.ToDouble(temp.Substring(46, 8));
                    // Occupancy (columns 55–60) and B-factor (61–66) are read only when the
                    // trimmed line is longer than 54 characters. Otherwise they stay 0.
                    if (temp.Trim().Length > 54)
                    {
                        AtomTemp.occupancy = Convert.ToDouble(temp.Substring(54, 6));
                        AtomTemp.tempfactor = Convert.ToDouble(temp.Substring(60, 6));
                    }

                    //有些文件缺少元素符和电荷数两项数据，必须通过判断补全
                    if (temp.Trim().Count() >= 67 && temp.Substring(76, 2).Trim().Length != 0)
                        AtomTemp.element = temp.Substring(76, 2).Trim();
                    else if (Number.IndexOf(AtomTemp.atomtype.ElementAt(0)) == -1)
                        AtomTemp.element = Convert.ToString(AtomTemp.atomtype.ElementAt(0));
                    else
                        AtomTemp.element = Convert.ToString(AtomTemp.atomtype.ElementAt(1));

                    // The element comes from columns 77–78 when they are present. Otherwise it is
                    // the first character of the atom name, or the second when the name starts
                    // with a digit, so "1HB" gives "H". The charge is whatever follows column 78,
                    // or the empty string, so OutputChains can always pad it.
                    if (temp.Trim().Count() >= 67)
                        AtomTemp.charge = temp.Substring(78).Trim();
                    else
                        AtomTemp.charge = "";


                    // The insertion code is updated after the boundary test. The next line is then
                    // compared against the residue this atom was just added to.
                    icode = temp.ElementAt(26);
                    residueAtoms.Enqueue(AtomTemp);
                    // ATOM lines match no other record type, so the remaining tests are skipped.
                    continue;
                }

                //MOLECULE开头的消息部分
                if (Part.Length != 0 && Part == "COMPND")
                {
                    // In a COMPND line the key runs from column 11 to the first ':' and the value
                    // runs to the next ';' or to the end of the trimmed line. For example,
                    // "MOLECULE: HEMOGLOBIN ALPHA;" gives the key MOLECULE and the value
                    // "HEMOGLOBIN ALPHA".
                    int index = temp.IndexOf(':', 10);
                    int index1 = temp.IndexOf(';', 10);
                    if (index != -1 && temp.Substring(10, index - 10).Trim() == "MOL_ID")
                    {
                        if (index1 == -1)
                            index1 = temp.TrimEnd().Length;
                        // MOL_ID is stored in the reused MoleculeTemp and picked up when the CHAIN
                        // line of the same block arrives.
                        MoleculeTemp.MoleculeID = Convert.ToInt32(temp.Substring(index + 1, index1 - index - 1).Trim());
                    }
                    if (index != -1 && temp.Substring(10, index - 10).Trim() == "MOLECULE")
                    {
                        if (index1 == -1)
                            index1 = temp.TrimEnd().Length;
                        // Only leading spaces are removed from the name. Selection by name later
                        // uses a substring match against the uppercased argument.
                        MoleculeTemp.MoleculeName = temp.Substring(index + 1, index1 - index - 1).TrimStart();
                    }
                    if (index != -1 && temp.Substring(10, index - 10).Trim() == "CHAIN")
                    {
                        if (index1 == -1)
                            index1 = temp.TrimEnd().Length;
                        // The CHAIN value is reduced to its letters, dropping spaces and commas. A
                        // COMPND block adds a molecule only when its CHAIN line is read, and that
                        // molecule carries the most recent MOL_ID and MOLECULE values.
                        string ChainTe = temp.Substring(index + 1, index1 - index - 1).Trim();
                        foreach (char chTemp in ChainTe)
                        {
                            if (chTemp != ' ' && chTemp != ',')
                            {
                                MoleculeTemp.ChainsInfo += chTemp;
                            }
                        }
                        // The enqueued struct is a copy, and strings are immutable. Resetting
                        // ChainsInfo afterwards therefore does not change the stored molecule, and
                        // the next block's letters start from empty.
                        ProteinTemp.proteinmessage.Molecules.Enqueue(MoleculeTemp);
                        MoleculeTemp.ChainsInfo = "";
                    }
                }
                //helix
                if (Part.Length != 0 && Part == "HELIX")
                {
                    Helix HelixTemp = new Helix();
                    // HELIX columns: serial 8–10, ID 12–14, class 39–40, comment 41–70, length
                    // 72–76. The start residue is name 16–18, chain 20, serial 22–25, icode 26;
                    // the end residue is 28–30, 32, 34–37 and 38.
                    HelixTemp.HelixSerial = Convert.ToInt16(temp.Substring(7, 3).Trim());
                    HelixTemp.HelixID = temp.Substring(11, 3).Trim();
                    HelixTemp.HelixClass = Convert.ToInt16(temp.Substring(38, 2).Trim());
                    HelixTemp.Comment = temp.Substring(40, 30).Trim();
                    HelixTemp.Length = Convert.ToInt16(temp.Substring(71, 5).Trim());
                    // Residue names here are not trimmed, unlike names in ATOM records.
                    HelixTemp.InitialResidue.residuename = temp.Substring(15, 3);
                    HelixTemp.InitialResidue.chainID = temp.ElementAt(19);
                    HelixTemp.InitialResidue.residueserial = Convert.ToInt16(temp.Substring(21, 4).Trim());
                    HelixTemp.InitialResidue.iCode = temp.ElementAt(25);
                    HelixTemp.TerminalResidue.residuename = temp.Substring(27, 3);
                    HelixTemp.TerminalResidue.chainID = temp.ElementAt(31);
                    HelixTemp.TerminalResidue.residueserial = Convert.ToInt16(temp.Substring(33, 4).Trim());
                    HelixTemp.TerminalResidue.iCode = temp.ElementAt(37);

                    ProteinTemp.proteinmessage.HelixSection.Enqueue(HelixTemp);
                    continue;
                }

                //sheet
                if (Part.Length != 0 && Part == "SHEET")
                {
                    // Columns 39–40 hold the strand sense. A blank value becomes -2, matching
                    // FormatStrand.
                    string stemp = temp.Substring(38, 2).Trim();
                    int strandnumbertemp;
                    if (stemp.Length != 0)
                    {
                        strandnumbertemp = Convert.ToInt16(stemp);
                    }
                    else
                        strandnumbertemp = -2;
                    // A sense of 0 after at least one strand closes the open sheet. Its strands
                    // are copied into a new queue before the shared buffer is cleared, and this
                    // line's strand then opens the next sheet with its own ID (columns 12–14) and
                    // strand count (15–16).
                    if (strandnumbertemp == 0 && strandnumbertemp == flag)
                    {
                        //存储
                        Sheet SheetTemp = new Sheet();
                        SheetTemp.SheetID = SheetID;
                        SheetTemp.StrandNumber = strandnumber;
                        SheetTemp.StrandsOfSheet = new Queue<Strand>();
                        foreach (Strand STemp in StrandsOfSheet)
                        {
                            SheetTemp.StrandsOfSheet.Enqueue(STemp);
                        }
                        ProteinTemp.proteinmessage.SheetSection.Enqueue(SheetTemp);
                        StrandsOfSheet.Clear();


                        // The first strand of the new sheet is added after the previous sheet is
                        // stored, so it is not counted in that sheet.
                        Strand StranTemp = FormatStrand(temp);
                        StrandsOfSheet.Enqueue(StranTemp);
                        SheetID = temp.Substring(11, 3).Trim();
                        strandnumber = Convert.ToInt16(temp.Substring(14, 2).Trim());
                    }

                    // Strands with sense 1, -1 or blank are added to the open sheet.
                    if (strandnumbertemp == 1 || strandnumbertemp == -1 || strandnumbertemp == -2)
                    {
                        Strand StranTemp = FormatStrand(temp);
                        StrandsOfSheet.Enqueue(StranTemp);
                        flag = 0;
                    }
                    // flag is 2 only before any strand has been handled. The first strand line,
                    // typically sense 0, therefore opens the first sheet here and sets its ID and
                    // count.
                    if (flag == 2)
                    {
                        Strand StranTemp = FormatStrand(temp);
                        StrandsOfSheet.Enqueue(StranTemp);
                        SheetID = temp.Substring(11, 3).Trim();
                        strandnumber = Convert.ToInt16(temp.Substring(14, 2).Trim());
                        flag = 0;
                    }
                }

                //SEQADV
                if (Part.Length != 0 && Part == "SEQADV")
                {
                    SEQADV SEQADVTemp = new SEQADV();
                    // SEQADV columns: residue name 13–15, chain 17, serial 19–22, icode 23,
                    // database 25–28, database ID code 30–38, database residue 40–42, database
                    // serial 44–48, description 50–70.
                    SEQADVTemp.ResidueName = temp.Substring(12, 3);
                    SEQADVTemp.ChainID = temp.ElementAt(16);
                    if (temp.Substring(18, 4).Trim().Length != 0)
                    {
                        SEQADVTemp.ResidueSerial = Convert.ToInt32(temp.Substring(18, 4).Trim());
                    }
                    else
                    {
                        // -999 marks a blank serial, as in a row for a residue that has no
                        // counterpart.
                        SEQADVTemp.ResidueSerial = -999;
                    }
                    SEQADVTemp.ResidueiCode = temp.ElementAt(22);
                    SEQADVTemp.dbtype = temp.Substring(24, 4).Trim();
                    SEQADVTemp.dbid = temp.Substring(29, 9).Trim();
                    SEQADVTemp.dbResidueName = temp.Substring(39, 3);
                    if (temp.Substring(43, 5).Trim().Length != 0)
                    {
                        SEQADVTemp.dbResidueSerial = Convert.ToInt32(temp.Substring(43, 5).Trim());
                    }
                    else
                    {
                        SEQADVTemp.dbResidueSerial = -999;
                    }
                    SEQADVTemp.type = temp.Substring(49, 21).Trim();
                    ProteinTemp.proteinmessage.SEQADVS.Enqueue(SEQADVTemp);
                    continue;
                }

                //DBREF
                if (Part.Length != 0 && Part == "DBREF")
                {
                    DBREF DBREFTemp = new DBREF();
                    // DBREF columns: chain 13, start serial and icode 15–18 and 19, end serial and
                    // icode 21–24 and 25, database 27–32, accession 34–41, database ID code 43–54,
                    // and the database start and end 56–60/61 and 63–67/68.
                    DBREFTemp.chainID = temp.ElementAt(12);
                    DBREFTemp.beginPDB = Convert.ToInt32(temp.Substring(14, 4).Trim());
                    DBREFTemp.beginPiCode = temp.ElementAt(18);
                    DBREFTemp.endPDB = Convert.ToInt32(temp.Substring(20, 4).Trim());
                    DBREFTemp.endPiCode = temp.ElementAt(24);
                    DBREFTemp.dbtype = temp.Substring(26, 6).Trim();
                    DBREFTemp.dbaccession = temp.Substring(33, 8).Trim();
                    DBREFTemp.dbid = temp.Substring(42, 12).Trim();
                    DBREFTemp.beginSEQ = Convert.ToInt32(temp.Substring(55, 5).Trim());
                    DBREFTemp.beginSiCode = temp.ElementAt(60);
                    DBREFTemp.endSEQ = Convert.ToInt32(temp.Substring(62, 5).Trim());
                    DBREFTemp.endSiCode = temp.ElementAt(67);

                    ProteinTemp.proteinmessage.DBREFS.Enqueue(DBREFTemp);
                    continue;
                }

                //以HETATM开头的数据行
                if (Part.Length != 0 && Part == "HETATM")
                {
                    //截取并判断是否是新的链
                    if (hetchainid == ' ')
                    {
                        //截取chainid，用于判断识别是否是新的链
                        hetchainid = temp.ElementAt(21);
                    }
                    // Grouping for HETATM uses the same chain, serial and insertion-code rules as
                    // ATOM lines, with its own state variables.
                    if (hetchainid != temp.ElementAt(21))
                    {
                        //将剩下的氨基酸原子数据存储至chain中
                        Residue ResidueTemp1 = new Residue();
                        ResidueTemp1.atoms = new Queue<Atom>();
                        ResidueTemp1.residuename = hetResidueName;
                        ResidueTemp1.residueserial = hetserial;
                        ResidueTemp1.iCode = heticode;
                        foreach (Atom ATemp in hetA)
                        {
                            ResidueTemp1.atoms.Enqueue(ATemp);
                        }
                        hetResidues.Enqueue(ResidueTemp1);
                        hetA.Clear();

                        //设置残基类型和残基序列便于将后进的氨基酸原子数据正确的存储至我们需要的chain中

                        //存储之后再识别serial可能存在氨基酸序号为空格的情况
                        if (temp.Substring(22, 4).Trim().Length != 0)
                            hetserial = Convert.ToInt32(temp.Substring(22, 4));
                        else
                            hetserial = 0;
                        hetResidueName = temp.Substring(17, 3).Trim();

                        //把存储好的氨基酸残基放入chain中
                        HetChain Pchain1 = new HetChain();
                        Pchain1.hetmols = new Queue<Residue>();
                        Pchain1.chainID = hetchainid;
                        foreach (Residue RTemp1 in hetResidues)
                        {
                            Pchain1.hetmols.Enqueue(RTemp1);
                        }
                        hetchainTemp.Enqueue(Pchain1);
                        hetResidues.Clear();


                        hetchainid = temp.ElementAt(21);
                    }

                    //识别是否是新的氨基酸
                    if (hetserial == -9999)
                    {
                        if (temp.Substring(22, 4).Trim().Length != 0)
                            hetserial = Convert.ToInt32(temp.Substring(22, 4));
                        else
                            hetserial = 0;
                        hetResidueName = temp.Substring(17, 3).Trim();
                        heticode = temp.ElementAt(26);
                    }

                    // Works like the ATOM residue boundary. Each HETATM group with its own serial
                    // or insertion code becomes a separate residue in hetmols.
                    if (hetA.Count != 0 && (hetserial.ToString() != temp.Substring(22, 4).Trim() || heticode != temp.ElementAt(26)))
                    {
                        //将氨基酸原子数据存储至残基中
                        Residue ResidueTemp1 = new Residue();
                        ResidueTemp1.atoms = new Queue<Atom>();
                        ResidueTemp1.residuename = hetResidueName;
                        ResidueTemp1.residueserial = hetserial;
                        ResidueTemp1.iCode = heticode;
                        foreach (Atom ATemp in hetA)
                        {
                            ResidueTemp1.atoms.Enqueue(ATemp);
                        }
                        hetResidues.Enqueue(ResidueTemp1);
                        hetA.Clear();

                        //设置残基类型和残基序列便于将后进的氨基酸原子数据正确的存储至我们需要的chain中

                        //存储之后再识别serial可能存在氨基酸序号为空格的情况
                        if (temp.Substring(22, 4).Trim().Length != 0)
                            hetserial = Convert.ToInt32(temp.Substring(22, 4));
                        else
                            hetserial = 0;
                        hetResidueName = temp.Substring(17, 3).Trim();
                    }

                    //开始截取temp获得原子数据
                    Atom AtomTemp = new Atom();
                    AtomTemp.atomserial = Convert.ToInt32(temp.Substring(6, 5));
                    AtomTemp.atomtype = temp.Substring(12, 4).Trim();
                    AtomTemp.altLoc = temp.ElementAt(16);
                    AtomTemp.atom = AtomTemp.atomtype.ElementAt(0);
                    AtomTemp.Xlaber = Convert.ToDouble(temp.Substring(30, 8));
                    AtomTemp.Ylaber = Convert.ToDouble(temp.Substring(38, 8));
                    AtomTemp.Zlaber = Convert.ToDouble(temp.Substring(46, 8));
                    // Unlike ATOM lines, occupancy and B-factor are read without a length check.
                    AtomTemp.occupancy = Convert.ToDouble(temp.Substring(54, 6));
                    AtomTemp.tempfactor = Convert.ToDouble(temp.Substring(60, 6));

                    //有些文件缺少元素符和电荷数两项数据，必须通过判断补全
                    if (temp.Trim().Count() > 67 && temp.Substring(76, 2).Trim().Length != 0)
                        AtomTemp.element = temp.Substring(76, 2).Trim();
                    else if ((temp.ElementAt(12) != ' ') && (Number.IndexOf(AtomTemp.atomtype.ElementAt(0)) == -1))
                        AtomTemp.element = AtomTemp.atomtype.Substring(0, 2);
                    else if ((temp.ElementAt(12) != ' ') && (Number.IndexOf(AtomTemp.atomtype.ElementAt(0)) != -1))
                        AtomTemp.element = AtomTemp.atomtype.Substring(1, 1);
                    else if (temp.ElementAt(12) == ' ')
                        AtomTemp.element = AtomTemp.atomtype.Substring(0, 1);

                    // Element rules for HETATM: columns 77–78 when the trimmed line is longer than
                    // 67 characters; otherwise, with column 13 filled, the first two name
                    // characters, or the second character if the name starts with a digit;
                    // otherwise, with column 13 blank, the first character. The charge is taken
                    // from columns 79–80.
                    if (temp.Trim().Count() > 67)
                        AtomTemp.charge = temp.Substring(78, 2).Trim();
                    else
                        AtomTemp.charge = "";

                    // As with ATOM, the insertion code is updated after the boundary test.
                    heticode = temp.ElementAt(26);
                    hetA.Enqueue(AtomTemp);
                    continue;
                }
            }

            //容错处理,即将完成chain的识别时，将剩余的chain存入chain中
            ProteinTemp.proteinmessage.ChainSequence.Enqueue(SequenceTemp);
            // After end of file, the open residue and chain are stored, and so are the last SEQRES
            // chain, the open sheet and the open HETATM group. This happens even when a record
            // type never appeared, so a file without HETATM still gets one het chain with ID ' '
            // holding one atomless residue numbered -9999.
            Residue ResidueTemp = new Residue();
            ResidueTemp.atoms = new Queue<Atom>();
            foreach (Atom ATemp in residueAtoms)
            {
                ResidueTemp.atoms.Enqueue(ATemp);
            }
            ResidueTemp.residuename = ResidueName;
            ResidueTemp.residueserial = serial;
            ResidueTemp.iCode = icode;
            residues.Enqueue(ResidueTemp);
            residueAtoms.Clear();

            // The last protein chain is stored under whatever chain ID was open when the file
            // ended.
            Chain chainTemp = new Chain();
            chainTemp.chainID = chainid;
            chainTemp.residues = new Queue<Residue>();
            foreach (Residue RTemp in residues)
            {
                chainTemp.residues.Enqueue(RTemp);
            }
            chainsTemp.Enqueue(chainTemp);
            residues.Clear();
            //存储chain
            foreach (Chain cTemp in chainsTemp)
                ProteinTemp.chains.Enqueue(cTemp);
            chainsTemp.Clear();



            //容错处理Sheet
            Sheet sheettemp1 = new Sheet();
            // The last open sheet is stored the same way. If the file has no SHEET lines, this
            // stores an empty sheet with an empty ID and a strand count of -9999.
            sheettemp1.SheetID = SheetID;
            sheettemp1.StrandNumber = strandnumber;
            sheettemp1.StrandsOfSheet = new Queue<Strand>();
            foreach (Strand STemp in StrandsOfSheet)
            {
                sheettemp1.StrandsOfSheet.Enqueue(STemp);
            }
            ProteinTemp.proteinmessage.SheetSection.Enqueue(sheettemp1);

            //容错处理，即将完成chain的识别时，将剩余的chain存入chain中
            Residue ResidueTempHetatm = new Residue();
            // The open HETATM atoms are stored as the final het residue.
            ResidueTempHetatm.atoms = new Queue<Atom>();
            foreach (Atom ATemp in hetA)
            {
                ResidueTempHetatm.atoms.Enqueue(ATemp);
            }
            ResidueTempHetatm.residuename = hetResidueName;
            ResidueTempHetatm.residueserial = hetserial;
            ResidueTempHetatm.iCode = heticode;
            hetResidues.Enqueue(ResidueTempHetatm);
            hetA.Clear();

            HetChain hetChainTemp = new HetChain();
            hetChainTemp.chainID = hetchainid;
            hetChainTemp.hetmols = new Queue<Residue>();
            foreach (Residue hetTemp in hetResidues)
            {
                hetChainTemp.hetmols.Enqueue(hetTemp);
            }
            hetchainTemp.Enqueue(hetChainTemp);
            hetResidues.Clear();
            //存储chain
            foreach (HetChain cTemp in hetchainTemp)
                ProteinTemp.hetchains.Enqueue(cTemp);
            hetchainTemp.Clear();




            // The reader is closed only after the whole file has been parsed.
            DataReader.Close();
            return ProteinTemp;
        }

        static Strand FormatStrand(string temp)
        {
            // Fixed SHEET columns: serial 8–10, sense 39–40 (blank gives -2). The start residue is
            // name 18–20, chain 22, serial 23–26, icode 27. The end residue is 29–31, chain 33,
            // serial 34–37, icode 38.
            Strand StrandTemp = new Strand();
            StrandTemp.StrandSerial = Convert.ToInt16(temp.Substring(7, 3).Trim());
            string st = temp.Substring(38, 2).Trim();
            if (st.Length != 0)
            {
                StrandTemp.sence = Convert.ToInt16(st);
            }
            else
                StrandTemp.sence = -2;
            StrandTemp.InitialResidue = new SecondaryStructureResidue();
            StrandTemp.InitialResidue.residuename = temp.Substring(17, 3);
            StrandTemp.InitialResidue.chainID = temp.ElementAt(21);
            StrandTemp.InitialResidue.residueserial = Convert.ToInt16(temp.Substring(22, 4).Trim());
            StrandTemp.InitialResidue.iCode = temp.ElementAt(26);
            StrandTemp.TerminalResidue = new SecondaryStructureResidue();
            StrandTemp.TerminalResidue.residuename = temp.Substring(28, 3);
            StrandTemp.TerminalResidue.chainID = temp.ElementAt(32);
            StrandTemp.TerminalResidue.residueserial = Convert.ToInt16(temp.Substring(33, 4).Trim());
            StrandTemp.TerminalResidue.iCode = temp.ElementAt(37);
            // Registration fields, read only when columns 42–70 are not blank: current atom 42–45,
            // residue 46–48, chain 50, serial 51–54, icode 55; previous atom 57–60, residue 61–63,
            // chain 65, serial 66–69, icode 70.
            if (temp.Substring(41, 29).Trim() != "")
            {
                StrandTemp.CurrentAtomName = temp.Substring(41, 4).Trim();
                StrandTemp.CurrentStrandResidue = new SecondaryStructureResidue();
                StrandTemp.CurrentStrandResidue.residuename = temp.Substring(45, 3);
                StrandTemp.CurrentStrandResidue.chainID = temp.ElementAt(49);
                StrandTemp.CurrentStrandResidue.residueserial = Convert.ToInt16(temp.Substring(50, 4).Trim());
                StrandTemp.CurrentStrandResidue.iCode = temp.ElementAt(54);
                StrandTemp.PreviousAtomName = temp.Substring(56, 4).Trim();
                StrandTemp.PreviousStrandResidue = new SecondaryStructureResidue();
                StrandTemp.PreviousStrandResidue.residuename = temp.Substring(60, 3);
                StrandTemp.PreviousStrandResidue.chainID = temp.ElementAt(64);
                StrandTemp.PreviousStrandResidue.residueserial = Convert.ToInt16(temp.Substring(65, 4).Trim());
                StrandTemp.PreviousStrandResidue.iCode = temp.ElementAt(69);
            }
            return StrandTemp;
        }

        //选择chain
        static Queue<Chain> SelectChains(Protein proteinin, string SelectChainsID)
        {
            // Works on a deep copy, so the returned chains share no queues with the input protein.
            // Every character of SelectChainsID is one chain ID. All missing IDs are printed
            // before the process exits with status 0.
            Protein protein = CopyToNewProtein(proteinin);
            bool flag = false;
            Queue<Chain> SelectChains;
            // "all" is matched without regard to case and returns every chain of the copy in its
            // original order.
            if (SelectChainsID.ToLower() == "all")
                SelectChains = protein.chains;
            else
            {
                // The LINQ query is lazy. It is read again on every Contains call, but it always
                // reads the same copied chains.
                IEnumerable<char> id = from ch in protein.chains
                                       select ch.chainID;
                for (int i = 0; i < SelectChainsID.Length; i++)
                {
                    if (!id.Contains(SelectChainsID.ElementAt(i)))
                    {
                        flag = true;
                        Console.WriteLine("The protein {0} doesn't contain {1} chain", protein.proteinname, SelectChainsID.ElementAt(i));
                    }
                }
                if (flag)
                {
                    Environment.Exit(0);
                }
                // The result keeps the protein's chain order, not the order of the ID string, and
                // includes every chain with a matching ID. For example, "BA" on chains A, B, C
                // gives A then B.
                var PChains = from chs in protein.chains
                              where SelectChainsID.Contains(chs.chainID)
                              select chs;
                Queue<Chain> TemP = new Queue<Chain>();
                foreach (Chain chTemp in PChains)
                    TemP.Enqueue(chTemp);
                SelectChains = TemP;
            }

            return SelectChains;
        }

        static void DivideIntoMolecule(Protein ProteinIn, string outputpath)
        {
            // Writes one file per COMPND molecule, using its chain letters as the selection. For
            // example, chain letters "AB" give "<name> AB chains.pdb". HETATM groups are not
            // written.
            foreach (Molecule Molecules in ProteinIn.proteinmessage.Molecules)
            {
                OutputChains(ProteinIn, Molecules.ChainsInfo, "none", outputpath);
            }
        }

        static void DivideByResidue(Protein ProteinIn, string OutPath)
        {
            // Makes a subdirectory named after the protein. For each of the twenty ResName names,
            // it writes "<protein> <NAME>.pdb" holding only the residues with that exact name.
            // Every chain is kept, even when it ends up empty.
            string ProteinPath = OutPath + ProteinIn.proteinname + GetPathSymbol();
            if (!Directory.Exists(ProteinPath))
                Directory.CreateDirectory(ProteinPath);
            // The enum order sets the order of the files. The set of names written is exactly the
            // members of ResName.
            foreach (string name in Enum.GetNames(typeof(ResName)))
            {
                Protein ProteinTemp = new Protein();
                ProteinTemp.proteinname = ProteinIn.proteinname + " " + name;
                if (ProteinIn.chains != null)
                {
                    ProteinTemp.chains = new Queue<Chain>();
                    if (ProteinIn.chains.Count() != 0)
                    {
                        foreach (Chain ChainIn in ProteinIn.chains)
                        {
                            Chain chainTemp = new Chain();
                            chainTemp.chainID = ChainIn.chainID;
                            if (ChainIn.residues != null)
                            {
                                chainTemp.residues = new Queue<Residue>();
                                if (ChainIn.residues.Count() != 0)
                                {
                                    foreach (Residue ResidueIn in ChainIn.residues)
                                    {
                                        // Residues are shared by reference, not copied. That is
                                        // acceptable here because this protein is only read by
                                        // OutputChains.
                                        if (ResidueIn.residuename == name)
                                            chainTemp.residues.Enqueue(ResidueIn);
                                    }
                                }
                            }
                            ProteinTemp.chains.Enqueue(chainTemp);
                        }
                    }
                }
                OutputChains(ProteinTemp, "all", "none", ProteinPath);
            }
        }

        static Queue<Chain> SelectMolecule(Protein ProteinIn, string moleculeid = "", string name = "")
        {
            // A molecule ID takes priority over a name. An ID selects the first molecule whose ID
            // text matches exactly. A name selects every molecule whose name contains the
            // uppercased text and appends their chains in molecule order. No match, or neither
            // argument, ends the process with status 0.
            Queue<Chain> ChainsTemp = new Queue<Chain>();
            bool flag = false;
            if (moleculeid.Length != 0)
            {
                foreach (Molecule MoleTemp in ProteinIn.proteinmessage.Molecules)
                {
                    // The ID is compared as text, so "02" does not match molecule 2.
                    if (MoleTemp.MoleculeID.ToString() == moleculeid)
                    {
                        ChainsTemp = SelectChains(ProteinIn, MoleTemp.ChainsInfo);
                        flag = true;
                        break;
                    }
                }
                //容错；cha无结果
                if (!flag)
                {
                    Console.WriteLine("{0} doesn't have molecule which id is {1}", ProteinIn.proteinname, moleculeid);
                    Environment.Exit(0);
                }
            }
            else if (name.Length != 0)
            {
                foreach (Molecule MoleTemp in ProteinIn.proteinmessage.Molecules)
                {
                    // Only the search text is uppercased. This relies on COMPND names being stored
                    // in upper case.
                    if (MoleTemp.MoleculeName.Contains(name.ToUpper()))
                    {
                        flag = true;
                        foreach (Chain ch in SelectChains(ProteinIn, MoleTemp.ChainsInfo))
                            ChainsTemp.Enqueue(ch);
                    }
                }
                //容错；cha无结果
                if (!flag)
                {
                    Console.WriteLine("{0} doesn't have molecule which name is {1}", ProteinIn.proteinname, name);
                    Environment.Exit(0);
                }
            }
            else
            {
                Console.WriteLine("Please input a molecule id or name!");
                Environment.Exit(0);
            }


            return ChainsTemp;
        }

        //改变标签中坐标的大小
        static Queue<Chain> ChangeChainsLabel(Queue<Chain> ChainsIn, double AddX = 0, double AddY = 0, double AddZ = 0)
        {
            // Returns translated copies of the chains. Each atom is moved by the given offsets, so
            // X 10.5 with AddX -0.5 becomes 10.0. The input chains are not changed.
            Queue<Chain> ChainsResult = new Queue<Chain>();
            foreach (Chain ch in ChainsIn)
            {
                Chain cin = CopyToNewChain(ch);
                // The chain is copied and then cleared, so the copy keeps its chain ID and its own
                // new queue. Clearing it does not touch the input, and the loop refills it with
                // shifted atoms.
                cin.residues.Clear();
                foreach (Residue res in ch.residues)
                {
                    Residue rin = CopyToNewResidue(res);
                    rin.atoms.Clear();
                    foreach (Atom atm in res.atoms)
                    {
                        Atom ain = CopyToNewAtom(atm);
                        ain.Xlaber = ain.Xlaber + AddX;
                        ain.Ylaber = ain.Ylaber + AddY;
                        ain.Zlaber = ain.Zlaber + AddZ;

                        rin.atoms.Enqueue(ain);
                    }
                    cin.residues.Enqueue(rin);
                }
                ChainsResult.Enqueue(cin);
            }
            return ChainsResult;
        }

        //容错
        static Queue<HetChain> SelectHetChains(Protein ProteinIn, string ChainID)
        {
            // Unlike SelectChains, a missing ID is only reported and the process continues.
            // Several groups with the same ID are all returned.
            Queue<HetChain> HetChains = new Queue<HetChain>();
            if (ChainID.ToLower() == "all")
            {
                // "all" returns the protein's own hetchains queue, not a copy.
                HetChains = ProteinIn.hetchains;
                return HetChains;
            }

            else
            {
                foreach (char chid in ChainID)
                {
                    bool flag = false;
                    foreach (HetChain het in ProteinIn.hetchains)
                    {
                        if (het.chainID == chid)
                        {
                            HetChains.Enqueue(het);
                            flag = true;
                        }
                    }
                    // The message is printed once per requested ID with no match.
                    if (!flag)
                    {
                        Console.WriteLine("The Protein {0} doesn't contain {1} chain", ProteinIn.proteinname, chid);
                    }
                }
                return HetChains;
            }
        }

        //trim nmr modle
        static Chain TrimNMRChain(Chain chainIN)
        {
            // Keeps residues from the start until, once more than 12 residues are kept, a residue
            // appears whose serial is within 9 of the first residue's serial. That residue is
            // treated as the chain starting over. For example, serials 1 to 20 followed by 1 again
            // keep exactly 20 residues.
            Chain result = new Chain();
            result.chainID = chainIN.chainID;
            result.residues = new Queue<Residue>();
            int count = 0;
            foreach (Residue res in chainIN.residues)
            {

                if (result.residues.Count == 0)
                {
                    result.residues.Enqueue(res);
                    count++;
                    continue;
                }
                // The 12-residue minimum stops the check from firing on early residues, whose
                // serials are naturally close to the first one.
                if (count > 12)
                {
                    if (Math.Abs(res.residueserial - result.residues.ElementAt(0).residueserial) <= 9)
                        break;
                }
                result.residues.Enqueue(res);
                count++;
            }
            return result;
        }

        static Protein TrimNMR(Protein proteinIn)
        {
            // Collects the distinct chain IDs in first-seen order. For each ID it trims only the
            // first chain with that ID, so later chains with the same letter are dropped entirely.
            // The message is deep-copied.
            Protein result = new Protein();
            result.chains = new Queue<Chain>();
            result.hetchains = new Queue<HetChain>();
            result.proteinname = proteinIn.proteinname;
            result.proteinmessage = CopyToNewMessage(proteinIn.proteinmessage);
            // The HETATM groups are passed through by reference, replacing the empty queue created
            // above.
            result.hetchains = proteinIn.hetchains;
            string id = "";
            foreach (Chain chTemp in proteinIn.chains)
            {
                if (!id.Contains(chTemp.chainID))
                {
                    id += chTemp.chainID;
                }
            }
            foreach (char idTemp in id)
            {
                // SelectChains copies the whole protein for each ID. ElementAt(0) then takes the
                // earliest chain with that ID.
                Chain chainTemp = (SelectChains(proteinIn, idTemp.ToString())).ElementAt(0);
                Chain chainout = TrimNMRChain(chainTemp);
                result.chains.Enqueue(chainout);
            }
            return result;
        }

        //输出chain
        static void OutputChains(Protein protein, string chainsID, string hetchainsID, string outfilePath)
        {
            // outfilePath is used as a prefix, so it must end with a path separator; Main makes
            // sure of this. The chain and HETATM selections are independent, and "none" (matched
            // in any case) skips either one.
            if (!Directory.Exists(outfilePath))
                Directory.CreateDirectory(outfilePath);
            string outData;
            // The file name uses the chain selection text, so "AB" gives "<name> AB chains.pdb". A
            // selection of "none" also gives a "none chains" file name.
            if (chainsID.ToLower() == "all")
                outData = protein.proteinname + ".pdb";
            else
                outData = protein.proteinname + " " + chainsID + " chains.pdb";

            // An existing file with the same name is overwritten.
            StreamWriter stream = new StreamWriter(outfilePath + outData);

            //输入Chain相关原子数据
            Queue<Chain> SelectedChains;
            // Chains pass through SelectChains, so a missing chain ID ends the process before any
            // ATOM line is written.
            if (chainsID.ToLower() != "none")
            {
                SelectedChains = SelectChains(protein, chainsID);
                foreach (Chain chain in SelectedChains)
                {
                    foreach (Residue residue in chain.residues)
                    {
                        foreach (Atom atom in residue.atoms)
                        {
                            //将数据以类似CHAIN的形式输出(与输入数据一致)//
                            stream.Write("ATOM  ");
                            stream.Write("{0,5}", atom.atomserial);
                            stream.Write(" ");
                            // Four-character names and names starting with a digit begin in column
                            // 13. Other names get one leading space and start in column 14, so
                            // "CA" is written as " CA ".
                            if (atom.atomtype.Length == 4 || Number.Contains(atom.atomtype.ElementAt(0)))
                                stream.Write(atom.atomtype.PadRight(4, ' '));
                            else
                            {
                                stream.Write(" ");
                                stream.Write(atom.atomtype.PadRight(3, ' '));
                            }
                            stream.Write(atom.altLoc);
                            // The remaining columns: residue name right-aligned in 18–20, blank
                            // 21, chain 22, serial 23–26, icode 27, coordinates 31–54 with three
                            // decimals, occupancy 55–60, B-factor 61–66, element 77–78, charge
                            // 79–80. A value wider than its field moves every later column.
                            stream.Write(residue.residuename.PadLeft(3));
                            stream.Write(" ");
                            stream.Write(chain.chainID);
                            stream.Write("{0,4}", residue.residueserial);
                            stream.Write(residue.iCode);
                            stream.Write("   ");
                            stream.Write("{0,8:f3}", atom.Xlaber);
                            stream.Write("{0,8:f3}", atom.Ylaber);
                            stream.Write("{0,8:f3}", atom.Zlaber);
                            stream.Write("{0,6:f2}", atom.occupancy);
                            stream.Write("{0,6:f2}", atom.tempfactor);
                            stream.Write("          ");
                            stream.Write(atom.element.PadLeft(2, ' '));
                            stream.Write(atom.charge.PadLeft(2, ' '));
                            stream.WriteLine();
                        }
                    }
                }
            }
            //输入Hetchains

            Queue<HetChain> SelectedHetChains;
            // HETATM lines use the same layout. The chain ID comes from the het group and the
            // residue from the group's stored name.
            if (hetchainsID.ToLower() != "none")
            {
                SelectedHetChains = SelectHetChains(protein, hetchainsID);
                foreach (HetChain chain in SelectedHetChains)
                {
                    foreach (Residue residue in chain.hetmols)
                    {
                        foreach (Atom atom in residue.atoms)
                        {
                            stream.Write("HETATM");
                            stream.Write("{0,5}", atom.atomserial);
                            stream.Write(" ");
                            if (atom.atomtype.Length == 4 || Number.Contains(atom.atomtype.ElementAt(0)))
                                stream.Write(atom.atomtype.PadRight(4, ' '));
                            else
                            {
                                stream.Write(" ");
                                stream.Write(atom.atomtype.PadRight(3, ' '));
                            }
                            stream.Write(atom.altLoc);
                            stream.Write(residue.residuename.PadLeft(3));
                            stream.Write(" ");
                            stream.Write(chain.chainID);
                            stream.Write("{0,4}", residue.residueserial);
                            stream.Write(residue.iCode);
                            stream.Write("   ");
                            stream.Write("{0,8:f3}", atom.Xlaber);
                            stream.Write("{0,8:f3}", atom.Ylaber);
                            stream.Write("{0,8:f3}", atom.Zlaber);
                            stream.Write("{0,6:f2}", atom.occupancy);
                            stream.Write("{0,6:f2}", atom.tempfactor);
                            stream.Write("          ");
                            stream.Write(atom.element.PadLeft(2, ' '));
                            stream.Write(atom.charge.PadLeft(2, ' '));
                            stream.WriteLine();
                        }
                    }
                }
            }
            stream.Close();
        }


        static Protein DefaultSelectiCode(Protein ProteinIn)
        {
            // Keeps only residues whose insertion code is blank, so 52 stays while 52A and 52B are
            // dropped. HETATM groups and the message come from the deep copy unchanged.
            char blank = ' ';
            Protein ProteinOut = CopyToNewProtein(ProteinIn);
            // This clears the copy's own queue, so the input protein keeps its chains.
            ProteinOut.chains.Clear();
            foreach (Chain chainTemp in ProteinIn.chains)
            {
                Chain ChainOut = new Chain();
                ChainOut.chainID = chainTemp.chainID;

                ChainOut.residues = new Queue<Residue>();
                foreach (Residue resiTemp in chainTemp.residues)
                {
                    if (resiTemp.iCode == blank)
                    {
                        Residue ResiOut = CopyToNewResidue(resiTemp);
                        ChainOut.residues.Enqueue(ResiOut);
                    }
                }
                ProteinOut.chains.Enqueue(ChainOut);
            }
            return ProteinOut;
        }

        private struct ExtraResidueInfo
        {
            /// <summary>
            /// One residue serial in one chain, with the insertion codes of every residue found
            /// under it, including the blank one.
            /// </summary>
            public char ChainId;
            public int ResidueSerial;
            /// <summary>
            /// The count of this queue is how many consecutive residues SmartSelectiCode treats as
            /// one position.
            /// </summary>
            public Queue<char> Icodes;
        }

        static Protein SmartSelectiCode(Protein ProteinIn)
        {
            char blank = ' ';
            Protein ProteinOut = CopyToNewProtein(ProteinIn);
            ProteinOut.chains.Clear();

            // Lists chain ID and serial for each residue with a non-blank insertion code, in chain
            // then residue order. The query is lazy and is read again each time it is enumerated.
            var Insertions = from chain in ProteinIn.chains
                             from residue in chain.residues
                             where residue.iCode != blank
                             select new { chainId = chain.chainID, residueserial = residue.residueserial };
            // With no insertion codes anywhere, the result matches DefaultSelectiCode.
            if (Insertions.Count() == 0)
                ProteinOut = DefaultSelectiCode(ProteinIn);
            else
            {
                Queue<ExtraResidueInfo> ExtraResidues = new Queue<ExtraResidueInfo>();
                char tempid = '?';
                int tempsnumber = -999999;
                foreach (var InsertionTemp in Insertions)
                {
                    // The first entry always starts a group. Setting tempid and tempsnumber stops
                    // the test below from adding that same entry again.
                    if (tempid == '?')
                    {
                        tempid = InsertionTemp.chainId;
                        tempsnumber = InsertionTemp.residueserial;

                        ExtraResidueInfo ExtraTemp = new ExtraResidueInfo();
                        ExtraTemp.ChainId = InsertionTemp.chainId;
                        ExtraTemp.ResidueSerial = InsertionTemp.residueserial;
                        // Gathers the insertion codes of every residue in any chain with this ID
                        // that has this serial. For example, residues 52, 52A and 52B give ' ',
                        // 'A', 'B', a count of 3.
                        var Itemp = from chain in ProteinIn.chains
                                    from residue in chain.residues
                                    where chain.chainID == InsertionTemp.chainId && residue.residueserial == InsertionTemp.residueserial
                                    select residue.iCode;
                        ExtraTemp.Icodes = new Queue<char>();
                        for (int i = 0; i < Itemp.Count(); i++)
                        {
                            ExtraTemp.Icodes.Enqueue(Itemp.ElementAt(i));
                        }
                        ExtraResidues.Enqueue(ExtraTemp);
                    }
                    // Insertions lists one entry per coded residue, so consecutive entries with
                    // the same chain and serial are grouped into a single ExtraResidueInfo.
                    if (tempid != InsertionTemp.chainId || tempsnumber != InsertionTemp.residueserial)
                    {
                        ExtraResidueInfo ExtraTemp = new ExtraResidueInfo();
                        ExtraTemp.ChainId = InsertionTemp.chainId;
                        ExtraTemp.ResidueSerial = InsertionTemp.residueserial;
                        var Itemp = from chain in ProteinIn.chains
                                    from residue in chain.residues
                                    where chain.chainID == InsertionTemp.chainId && residue.residueserial == InsertionTemp.residueserial
                                    select residue.iCode;
                        ExtraTemp.Icodes = new Queue<char>();
                        for (int i = 0; i < Itemp.Count(); i++)
                        {
                            ExtraTemp.Icodes.Enqueue(Itemp.ElementAt(i));
                        }
                        ExtraResidues.Enqueue(ExtraTemp);


                        tempid = InsertionTemp.chainId;
                        tempsnumber = InsertionTemp.residueserial;
                    }
                }


                //输出波动较大的残基并将chainId,Serial,iCode写入Queue
                int step = 1;

                // Walks each chain by index. At a residue whose chain and serial match a group,
                // step becomes that group's code count. The residue is kept and the next count-1
                // residues are skipped, so 51, 52, 52A, 52B, 53 keeps 51, 52 and 53.
                foreach (Chain chSection in ProteinIn.chains)
                {
                    Chain chTemp = CopyToNewChain(chSection);
                    chTemp.residues.Clear();
                    // The residue at index i is always kept. step only decides how far the next
                    // index moves.
                    for (int i = 0; i < chSection.residues.Count(); i += step)
                    {
                        foreach (var ExtraTemp in ExtraResidues)
                        {
                            if (chSection.chainID == ExtraTemp.ChainId && chSection.residues.ElementAt(i).residueserial == ExtraTemp.ResidueSerial)
                            {
                                // The first matching group wins. Any non-matching group visited
                                // before it resets step to 1.
                                step = ExtraTemp.Icodes.Count();
                                break;
                            }
                            else
                                step = 1;
                        }

                        Residue ResSection = CopyToNewResidue(chSection.residues.ElementAt(i));
                        chTemp.residues.Enqueue(ResSection);
                    }
                    ProteinOut.chains.Enqueue(chTemp);
                }
            }
            return ProteinOut;
        }

        static Protein DeleteHAtom(Protein proteinIN)
        {
            // Drops every atom whose element ends in 'H'. Residues keep their identity even if
            // this leaves them with no atoms. HETATM groups come from the deep copy unchanged.
            Protein ProteinOut = CopyToNewProtein(proteinIN);
            ProteinOut.chains.Clear();
            foreach (Chain chainTemp in proteinIN.chains)
            {
                Chain ChainOut = new Chain();
                ChainOut.chainID = chainTemp.chainID;
                ChainOut.residues = new Queue<Residue>();
                foreach (Residue resiTemp in chainTemp.residues)
                {
                    Residue ResiOut = new Residue();
                    ResiOut.residuename = resiTemp.residuename;
                    ResiOut.residueserial = resiTemp.residueserial;
                    ResiOut.iCode = resiTemp.iCode;
                    ResiOut.atoms = new Queue<Atom>();
                    foreach (Atom atomtemp in resiTemp.atoms)
                    {
                        // Only the last character is tested. "H" is dropped, while a two-letter
                        // element ending in another letter, such as "HG", is kept.
                        if (atomtemp.element.Last() == 'H')
                        {
                            continue;
                        }
                        Atom AtomOut = CopyToNewAtom(atomtemp);
                        ResiOut.atoms.Enqueue(AtomOut);
                    }
                    ChainOut.residues.Enqueue(ResiOut);
                }
                ProteinOut.chains.Enqueue(ChainOut);
            }
            return ProteinOut;
        }

        static void WriteScript(Protein protein, string path)
        {
            // Writes two option files, PreDocking and Docking, into path. Both point to the first
            // file the directory listing returns, which must be the PDB written there just before
            // by OutputChains.
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            string Predocking = path + "PreDocking";
            string Docking = path + "Docking";

            // Run before the option files exist, so the directory holds only the PDB written by
            // OutputChains.
            string PdbPath = Directory.GetFiles(path).First();

            StreamWriter PreDockingWriter = new StreamWriter(Predocking);
            PreDockingWriter.WriteLine("-database /home/velrenex/Rosetta/rosetta_database");
            PreDockingWriter.WriteLine("-s " + PdbPath);
            // Partner groups come from the first two molecules' chain letters, so "A" and "BC"
            // give "A_BC". The protein must therefore carry at least two molecules.
            PreDockingWriter.WriteLine("-partners " + protein.proteinmessage.Molecules.ElementAt(0).ChainsInfo + "_" + protein.proteinmessage.Molecules.ElementAt(1).ChainsInfo);
            PreDockingWriter.WriteLine("-dock_ppk");
            PreDockingWriter.WriteLine("-ex1");
            PreDockingWriter.WriteLine("-ex2aro");
            PreDockingWriter.Close();

            StreamWriter DockingWriter = new StreamWriter(Docking);
            DockingWriter.WriteLine("-database /home/velrenex/Rosetta/rosetta_database");
            DockingWriter.WriteLine("-s " + PdbPath);
            DockingWriter.WriteLine("-partners " + protein.proteinmessage.Molecules.ElementAt(0).ChainsInfo + "_" + protein.proteinmessage.Molecules.ElementAt(1).ChainsInfo);
            DockingWriter.WriteLine("-packing:ex1");
            DockingWriter.WriteLine("-nstruct 2000");
            DockingWriter.WriteLine("-dock_pert 3 8");
            DockingWriter.WriteLine("-spin");
            DockingWriter.WriteLine("-score:weights centroid_des.wts");
            DockingWriter.WriteLine("-ex1");
            DockingWriter.WriteLine("-ex2aro");
            DockingWriter.WriteLine("-use_input_sc");
            DockingWriter.Close();
        }

        static void PreDocking(Queue<Protein> Proteins, string OutPath)
        {
            // For each protein it builds one protein per COMPND molecule. Then, for each unordered
            // pair of molecules (i before j), it merges their chains, removes hydrogens, resolves
            // insertion codes, and writes a PDB plus option files into
            // "<out>/<name>/<name>_<idI>_<idJ>/".
            if (!Directory.Exists(OutPath))
                Directory.CreateDirectory(OutPath);
            foreach (Protein protein in Proteins)
            {
                Queue<Protein> ProteinMols = new Queue<Protein>();
                // ProteinTemp is reused on every iteration. Each enqueue stores a struct copy, and
                // chains and the message are replaced by new objects each time, so the queued
                // entries never share them.
                Protein ProteinTemp = new Protein();
                ProteinTemp.chains = new Queue<Chain>();
                string ProteinPath = OutPath + protein.proteinname + GetPathSymbol();
                Directory.CreateDirectory(ProteinPath);
                foreach (Molecule Mole in protein.proteinmessage.Molecules)
                {
                    // SelectChains returns chains from a fresh copy, and a missing chain letter
                    // ends the process.
                    ProteinTemp.chains = SelectChains(protein, Mole.ChainsInfo);
                    ProteinTemp.proteinname = protein.proteinname;
                    ProteinTemp.proteinmessage = new Message();
                    ProteinTemp.proteinmessage.Molecules = new Queue<Molecule>();
                    ProteinTemp.proteinmessage.Molecules.Enqueue(Mole);
                    ProteinMols.Enqueue(ProteinTemp);
                }

                for (int i = 0; i < ProteinMols.Count; i++)
                {
                    string PdbFileName = protein.proteinname + "_" + ProteinMols.ElementAt(i).proteinmessage.Molecules.First().MoleculeName;
                    string path = ProteinPath + protein.proteinname + "_" + ProteinMols.ElementAt(i).proteinmessage.Molecules.First().MoleculeID;
                    for (int j = i + 1; j < ProteinMols.Count; j++)
                    {
                        string PairFileName = PdbFileName + "_" + ProteinMols.ElementAt(j).proteinmessage.Molecules.First().MoleculeName;//文件名
                        Protein ResidueProtein = new Protein();//包含氨基酸残基的蛋白质
                        ResidueProtein.proteinmessage = new Message();
                        ResidueProtein.proteinmessage.Molecules = new Queue<Molecule>();
                        // "all" returns the chains of a fresh copy. Adding molecule j's chains
                        // therefore does not grow molecule i's stored chain queue.
                        ResidueProtein.chains = SelectChains(ProteinMols.ElementAt(i), "all");

                        // Molecule j's chains are added by struct value and still share their
                        // residue queues. The later DeleteHAtom call builds new queues before
                        // anything is written.
                        foreach (Chain ChainTemp in ProteinMols.ElementAt(j).chains)
                            ResidueProtein.chains.Enqueue(ChainTemp);

                        ResidueProtein.proteinmessage.Molecules.Enqueue(ProteinMols.ElementAt(i).proteinmessage.Molecules.First());//molecule信息
                        ResidueProtein.proteinmessage.Molecules.Enqueue(ProteinMols.ElementAt(j).proteinmessage.Molecules.First());
                        // Spaces become '-', and path separators and ':' become spaces, so
                        // "HEMOGLOBIN ALPHA" gives "HEMOGLOBIN-ALPHA".
                        ResidueProtein.proteinname = PairFileName.Replace(" ", "-").Replace(GetPathSymbol(), " ").Replace(":", " ");

                        string pathp = path + "_" + ProteinMols.ElementAt(j).proteinmessage.Molecules.First().MoleculeID + GetPathSymbol();

                        // Hydrogens are removed first. Both steps return new proteins, so the
                        // per-molecule proteins are not changed.
                        ResidueProtein = SmartSelectiCode(DeleteHAtom(ResidueProtein));//删除iCode=某值的残基，具体残基的iCode未知

                        OutputChains(ResidueProtein, "all", "none", pathp);

                        WriteScript(ResidueProtein, pathp);
                    }
                }
            }
        }

        //计算所有原子之间的欧式间距（只管角度，未考虑电荷）
        static void GetDistance(double LimitDistance, Protein ProteinIn, string OutPath)
        {
            // Lists every atom pair whose atoms lie in different chains and whose distance is at
            // most LimitDistance. Each pair is written once, first chain index lower than second,
            // for example "Chain:A,Residue:(12)LEU,Atom:(95)C;Chain:B,...;3.42".
            if (!Directory.Exists(OutPath))
                Directory.CreateDirectory(OutPath);
            StreamWriter distanceOut = new StreamWriter(OutPath + "Distance_" + ProteinIn.proteinname + ".dis");
            // With fewer than two chains, no pair is tested and the file is created empty.
            for (int cnumber = 0; cnumber < (ProteinIn.chains.Count() - 1); cnumber++)
            {
                foreach (Residue residoneTemp in ProteinIn.chains.ElementAt(cnumber).residues)
                {
                    foreach (Atom atomoneTemp in residoneTemp.atoms)
                    {
                        for (int cMnumber = cnumber + 1; cMnumber < ProteinIn.chains.Count(); cMnumber++)
                        {
                            foreach (Residue residtwoTemp in ProteinIn.chains.ElementAt(cMnumber).residues)
                            {
                                foreach (Atom atomtwoTemp in residtwoTemp.atoms)
                                {
                                    double distance = 0;
                                    distance += Math.Pow(atomoneTemp.Xlaber - atomtwoTemp.Xlaber, 2);
                                    distance += Math.Pow(atomoneTemp.Ylaber - atomtwoTemp.Ylaber, 2);
                                    distance += Math.Pow(atomoneTemp.Zlaber - atomtwoTemp.Zlaber, 2);
                                    // Squared distance is compared with the squared limit. The
                                    // square root is taken only for lines that are written.
                                    if (distance <= LimitDistance * LimitDistance)
                                    {
                                        distanceOut.Write("Chain:{0},", ProteinIn.chains.ElementAt(cnumber).chainID);
                                        distanceOut.Write("Residue:({0}){1},", residoneTemp.residueserial, residoneTemp.residuename);
                                        distanceOut.Write("Atom:({0}){1};", atomoneTemp.atomserial, atomoneTemp.element);
                                        distanceOut.Write("Chain:{0},", ProteinIn.chains.ElementAt(cMnumber).chainID);
                                        distanceOut.Write("Residue:({0}){1},", residtwoTemp.residueserial, residtwoTemp.residuename);
                                        distanceOut.Write("Atom:({0}){1};", atomtwoTemp.atomserial, atomtwoTemp.element);
                                        distanceOut.WriteLine(Math.Sqrt(distance));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            distanceOut.Close();
        }

        static double ResidueDistance(Residue ResidueOne, Residue ResidueTwo)
        {
            // Minimum distance over every atom pair of the two residues. The starting value 99999
            // is returned when either residue has no atoms. That value is larger than
            // Interaction's 4 cutoff, so such residues are never reported.
            double result = 99999;
            foreach (Atom atmoL in ResidueOne.atoms)
            {
                foreach (Atom atmoN in ResidueTwo.atoms)
                {
                    double l = 0;
                    l += Math.Pow(atmoL.Xlaber - atmoN.Xlaber, 2);
                    l += Math.Pow(atmoL.Ylaber - atmoN.Ylaber, 2);
                    l += Math.Pow(atmoL.Zlaber - atmoN.Zlaber, 2);
                    l = Math.Sqrt(l);
                    if (l <= result)
                        result = l;
                }
            }
            return result;
        }

        //计算两个原子间距离
        static double GetDistance(Atom AtomOne, Atom AtomTwo)
        {
            // Plain Euclidean distance between two atom positions.
            double result = 0;
            result += Math.Pow(AtomOne.Xlaber - AtomTwo.Xlaber, 2);
            result += Math.Pow(AtomOne.Ylaber - AtomTwo.Ylaber, 2);
            result += Math.Pow(AtomOne.Zlaber - AtomTwo.Zlaber, 2);
            result = Math.Sqrt(result);
            return result;
        }

        //计算原子间距离
        static double GetDistance(Atom AtomIn, Residue ResidueIn)
        {
            // Nearest distance from the atom to any atom of the residue. 99999 when the residue's
            // atom queue is null or empty.
            double distance = 99999;
            if (ResidueIn.atoms != null && ResidueIn.atoms.Count() != 0)
            {
                foreach (Atom atm in ResidueIn.atoms)
                {
                    if (GetDistance(AtomIn, atm) < distance)
                    {
                        distance = GetDistance(AtomIn, atm);
                    }
                }
            }
            return distance;
        }

        //计算得到残基间最近距离
        static double GetDistance(Residue ResidueOne, Residue ResidueTwo)
        {
            // Same result as ResidueDistance for residues with atoms, but also accepts a null atom
            // queue on either side and returns 99999.
            double ResidueDistance = 99999;
            if (ResidueOne.atoms != null && ResidueOne.atoms.Count() != 0)
            {
                foreach (Atom atm in ResidueOne.atoms)
                {
                    if (GetDistance(atm, ResidueTwo) < ResidueDistance)
                    {

                        ResidueDistance = GetDistance(atm, ResidueTwo);
                    }
                }
            }
            return ResidueDistance;
        }

        static void Interaction(Protein ProteinIn, string OutPath)
        {
            // Reports residue pairs from different chains whose closest atoms are at most 4 apart,
            // as lines like "A,12,LEU;B,40,ASP;distance=3.21.". It uses the same file name as the
            // atom-level GetDistance listing.
            if (!Directory.Exists(OutPath))
                Directory.CreateDirectory(OutPath);
            StreamWriter distanceOut = new StreamWriter(OutPath + "Distance_" + ProteinIn.proteinname + ".dis");
            for (int cnumber = 0; cnumber < (ProteinIn.chains.Count() - 1); cnumber++)
            {
                foreach (Residue residoneTemp in ProteinIn.chains.ElementAt(cnumber).residues)
                {
                    for (int cMnumber = cnumber + 1; cMnumber < ProteinIn.chains.Count(); cMnumber++)
                    {
                        foreach (Residue residtwoTemp in ProteinIn.chains.ElementAt(cMnumber).residues)
                        {
                            double distance = ResidueDistance(residoneTemp, residtwoTemp);
                            // Residue pairs from the same chain are never compared, because the
                            // inner loop starts at the next chain.
                            if (distance <= 4)
                            {
                                distanceOut.Write("{0},", ProteinIn.chains.ElementAt(cnumber).chainID);
                                distanceOut.Write("{0},", residoneTemp.residueserial);
                                distanceOut.Write("{0};", residoneTemp.residuename);
                                distanceOut.Write("{0},", ProteinIn.chains.ElementAt(cMnumber).chainID);
                                distanceOut.Write("{0},", residtwoTemp.residueserial);
                                distanceOut.Write("{0};", residtwoTemp.residuename);
                                distanceOut.WriteLine("distance={0}.", distance);
                            }
                        }
                    }
                }
            }
            distanceOut.Close();
        }

        static Chain Liginteraction(Chain ChainIn, Residue Mol)
        {
            // Copies the chain and writes each atom's distance to the nearest atom of Mol into
            // occupancy. The B-factor gets the same value only within 4.5 and 0 otherwise, so 3.2
            // gives 3.2 in both columns while 7.9 gives occupancy 7.9 and B-factor 0.
            Chain ChainOut = CopyToNewChain(ChainIn);
            ChainOut.residues.Clear();
            if (ChainIn.residues != null && ChainIn.residues.Count() != 0)
            {
                foreach (Residue residueTemp in ChainIn.residues)
                {
                    Residue ResidueOut = CopyToNewResidue(residueTemp);
                    ResidueOut.atoms.Clear();
                    foreach (Atom atomTemp in residueTemp.atoms)
                    {
                        double d = GetDistance(atomTemp, Mol);
                        Atom atom = CopyToNewAtom(atomTemp);
                        // If Mol has no atoms the distance is 99999. That is wider than the
                        // 6-character occupancy column OutputChains writes.
                        atom.occupancy = d;
                        if (d <= 4.5)
                        {
                            atom.tempfactor = d;
                        }
                        else
                            atom.tempfactor = 0;
                        ResidueOut.atoms.Enqueue(atom);
                    }
                    ChainOut.residues.Enqueue(ResidueOut);
                }
            }
            return ChainOut;
        }

        //计算配体与蛋白质原子的距离
        static Protein Liginteraction(Protein ProteinIn, Residue Mol)
        {
            // Applies the per-chain version to every chain of a deep copy. In Main, Mol is the
            // first residue of the first HETATM group.
            Protein Result = CopyToNewProtein(ProteinIn);
            Result.chains.Clear();
            if (ProteinIn.chains != null && ProteinIn.chains.Count() != 0)
            {
                foreach (Chain ch in ProteinIn.chains)
                {
                    Chain result = Liginteraction(ch, Mol);
                    Result.chains.Enqueue(result);
                }
            }
            return Result;
        }

        //氨基酸主链完整性
        static bool IsResidueMainComplete(Residue ResidueIn)
        {
            // A residue counts as complete only when it has atoms named exactly CA, O, C and N. A
            // null or empty atom queue is incomplete.
            if (ResidueIn.atoms == null || ResidueIn.atoms.Count() == 0)
                return false;
            int ca = 0;
            int o = 0;
            int c = 0;
            int n = 0;
            foreach (Atom atemp in ResidueIn.atoms)
            {
                if (atemp.atomtype == "CA")
                    ca = 1;
                if (atemp.atomtype == "O")
                    o = 1;
                if (atemp.atomtype == "C")
                    c = 1;
                if (atemp.atomtype == "N")
                    n = 1;
            }
            // The product of the four flags is 0 as soon as any backbone atom is missing.
            if ((c * ca * n * o) == 0)
                return false;
            return true;
        }

        //氨基酸对合法性验证
        static bool IsAminoPairLegal(AminoPair AminoPairIn)
        {
            // A pair is kept only when both residues have a full backbone, their serials differ,
            // and their CA atoms are at most 5 apart. So a CA distance of 3.8 passes while 6.5 is
            // rejected.
            if (!IsResidueMainComplete(AminoPairIn.HeadResidue) || !IsResidueMainComplete(AminoPairIn.TailResidue))
                return false;
            if (AminoPairIn.HeadResidue.residueserial == AminoPairIn.TailResidue.residueserial)
                return false;
            // GetResidueCADistance returns -1 for a null atom queue, and the negative check
            // rejects it. Both residues have already passed the completeness test here.
            double distance = GetResidueCADistance(AminoPairIn.HeadResidue, AminoPairIn.TailResidue);
            if (distance < 0 || distance > 5)
                return false;
            return true;
        }

        static Residue GetResidueMainAtom(Residue ResidueIn)
        {
            // Keeps copies of only the N, CA, C and O atoms, in their original order. A null atom
            // queue stays null.
            Residue ResidueOut = new Residue();

            ResidueOut.residuename = ResidueIn.residuename;
            ResidueOut.residueserial = ResidueIn.residueserial;
            ResidueOut.iCode = ResidueIn.iCode;

            if (ResidueIn.atoms != null)
            {
                ResidueOut.atoms = new Queue<Atom>();
                if (ResidueIn.atoms.Count() != 0)
                {
                    foreach (Atom atomin in ResidueIn.atoms)
                    {
                        if (atomin.atomtype == "N" || atomin.atomtype == "CA" || atomin.atomtype == "C" || atomin.atomtype == "O")
                            ResidueOut.atoms.Enqueue(CopyToNewAtom(atomin));
                    }
                }
            }
            return ResidueOut;
        }

        //根据id获取残基，找不到则返回默认的残基
        static Residue GetResidue(Protein ProteinIn, char ChainID, int ServialNumber, char iCode)
        {
            // Looks only in the first chain with this ID, and SelectChains ends the process if the
            // ID is missing. If several residues match, the last one wins. If none match, the
            // default residue comes back with null atoms, a null name and serial 0.
            Residue ResidueOut = new Residue();
            Queue<Chain> chainss = SelectChains(ProteinIn, ChainID.ToString());
            // Each call copies the whole protein through SelectChains, so expanding long helices
            // repeats that copy for every residue.
            foreach (Residue resTemp in chainss.ElementAt(0).residues)
            {
                if (resTemp.residueserial == ServialNumber && resTemp.iCode == iCode)
                {
                    ResidueOut = CopyToNewResidue(resTemp);
                }
            }
            return ResidueOut;
        }

        //螺旋
        private struct HelixResidues
        {
            /// <summary>
            /// The chain ID is taken from the helix's start residue.
            /// </summary>
            public char ChainId;
            public int HelixSerial;
            public Queue<Residue> ResiduesOfHelix;
        }

        //得到所有helix中的氨基酸残基
        static Queue<HelixResidues> GetHelixsResidues(Protein ProteinIn)
        {
            // Expands each HELIX record into residues by serial from start to end inclusive, using
            // the start residue's insertion code for all of them. So 10 to 14 gives five lookups.
            // Missing serials appear as default residues with null atoms.
            Queue<HelixResidues> result = new Queue<HelixResidues>();
            foreach (Helix temp in ProteinIn.proteinmessage.HelixSection)
            {
                HelixResidues helixresult = new HelixResidues();
                helixresult.HelixSerial = temp.HelixSerial;
                helixresult.ChainId = temp.InitialResidue.chainID;
                helixresult.ResiduesOfHelix = new Queue<Residue>();
                int start = temp.InitialResidue.residueserial;
                int end = temp.TerminalResidue.residueserial;
                // The serial loop assumes the helix stays in one chain and is numbered in steps of
                // one.
                for (int i = start; i <= end; i++)
                {
                    helixresult.ResiduesOfHelix.Enqueue(GetResidue(ProteinIn, temp.InitialResidue.chainID, i, temp.InitialResidue.iCode));
                }
                result.Enqueue(helixresult);
            }
            return result;
        }

        private struct StrandResidues
        {
            public char ChainId;
            public int StrandSerial;
            public Queue<Residue> ResiduesOfStrand;
        }

        private struct SheetResidues
        {
            public string SheetID;
            public Queue<StrandResidues> ResiduesOfSheet;
        }

        static Queue<SheetResidues> GetSheetResidues(Protein ProteinIn)
        {
            // Expands every strand of every sheet the same way as helices, by serial from start to
            // end in the start residue's chain.
            Queue<SheetResidues> result = new Queue<SheetResidues>();
            foreach (Sheet Temp in ProteinIn.proteinmessage.SheetSection)
            {
                SheetResidues sheetresult = new SheetResidues();
                sheetresult.SheetID = Temp.SheetID;
                sheetresult.ResiduesOfSheet = new Queue<StrandResidues>();
                foreach (Strand strandTemp in Temp.StrandsOfSheet)
                {
                    StrandResidues strandresult = new StrandResidues();
                    strandresult.StrandSerial = strandTemp.StrandSerial;
                    strandresult.ChainId = strandTemp.InitialResidue.chainID;
                    strandresult.ResiduesOfStrand = new Queue<Residue>();
                    int start = strandTemp.InitialResidue.residueserial;
                    int end = strandTemp.TerminalResidue.residueserial;
                    // The empty sheet that FormatData stores at end of file has an empty strand
                    // queue and adds a sheet with no strands.
                    for (int i = start; i <= end; i++)
                    {
                        Residue residueTemp = GetResidue(ProteinIn, strandTemp.InitialResidue.chainID, i, strandTemp.InitialResidue.iCode);
                        strandresult.ResiduesOfStrand.Enqueue(residueTemp);
                    }
                    sheetresult.ResiduesOfSheet.Enqueue(strandresult);
                }
                result.Enqueue(sheetresult);
            }
            return result;
        }

        //获取残基CA原子距离
        static double GetResidueCADistance(Residue ResidueOne, Residue ResidueTwo)
        {
            // -1 means at least one residue was not found. OutPutSSCADistance leaves such values
            // out of its summary.
            if (ResidueOne.atoms == null || ResidueTwo.atoms == null)
            {
                return -1;
            }
            // If a residue has no CA, its position stays 0,0,0 from the default Atom. If several
            // CA atoms exist, the last one is used.
            Atom CAOne = new Atom();
            foreach (Atom atm in ResidueOne.atoms)
            {
                if (atm.atomtype == "CA")
                    CAOne = CopyToNewAtom(atm);
            }
            Atom CATwo = new Atom();
            foreach (Atom atm in ResidueTwo.atoms)
            {
                if (atm.atomtype == "CA")
                    CATwo = CopyToNewAtom(atm);
            }
            double distance = Math.Pow(CAOne.Xlaber - CATwo.Xlaber, 2);
            distance += Math.Pow(CAOne.Ylaber - CATwo.Ylaber, 2);
            distance += Math.Pow(CAOne.Zlaber - CATwo.Zlaber, 2);
            return Math.Sqrt(distance);
        }

        //计算HELIX和SHEET中相邻残基CA原子的距离
        static void OutPutSSCADistance(Protein ProteinIn, string path)
        {
            // Writes two files to path. The ".cadis" file lists every consecutive residue pair of
            // each helix and strand with its CA distance, plus min, max and mean. The ".data" file
            // lists only the positive distances, comma-separated.
            Queue<HelixResidues> helixs = GetHelixsResidues(ProteinIn);
            Queue<double> helixdistance = new Queue<double>();
            Queue<SheetResidues> sheets = GetSheetResidues(ProteinIn);
            Queue<double> sheetdistance = new Queue<double>();
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            string name = ProteinIn.proteinname + " " + "SecondaryStructure" + ".cadis";
            string dataname = path + ProteinIn.proteinname + " " + "Secondary Structure" + " CA Distance.data";
            string pathname = path + name;
            StreamWriter streamWriter = new StreamWriter(pathname);
            StreamWriter streamdata = new StreamWriter(dataname);
            foreach (HelixResidues ss in helixs)
            {
                streamWriter.WriteLine("Helix:{0}", ss.HelixSerial);
                // A helix with fewer than two residues gives no pairs.
                for (int i = 0; i < ss.ResiduesOfHelix.Count() - 1; i++)
                {
                    Residue one = ss.ResiduesOfHelix.ElementAt(i);
                    Residue two = ss.ResiduesOfHelix.ElementAt(i + 1);
                    double q = GetResidueCADistance(one, two);
                    helixdistance.Enqueue(q);
                    streamWriter.Write("{0},{1},{2};", ss.ChainId, one.residueserial, one.residuename);
                    streamWriter.Write("{0},{1};", two.residueserial, two.residuename);
                    streamWriter.WriteLine("Distance:{0:F3}", q);
                }
            }
            Queue<double> H = new Queue<double>();
            streamdata.WriteLine("Helix:");
            foreach (double TempC in helixdistance)
            {
                // Values of 0 or below, from residues that were not found, are left out of the
                // statistics. If none remain, no summary line is written.
                if (TempC > 0.000)
                {
                    H.Enqueue(TempC);
                    streamdata.Write("{0:F3},", TempC);
                }
            }
            // The summary is written only when at least one positive distance exists.
            if (H.Count != 0)
                streamWriter.WriteLine("All helix's min={0:F3},max={1:F3},E={2:F3}", H.Min(), H.Max(), H.Average());
            streamWriter.WriteLine();
            foreach (SheetResidues ss in sheets)
            {
                streamWriter.WriteLine("Sheet:{0}", ss.SheetID);
                foreach (StrandResidues sst in ss.ResiduesOfSheet)
                {
                    streamWriter.WriteLine("Strand:{0}", sst.StrandSerial);
                    for (int i = 0; i < sst.ResiduesOfStrand.Count() - 1; i++)
                    {
                        Residue one = sst.ResiduesOfStrand.ElementAt(i);
                        Residue two = sst.ResiduesOfStrand.ElementAt(i + 1);
                        double q = GetResidueCADistance(one, two);
                        sheetdistance.Enqueue(q);
                        streamWriter.Write("{0},{1},{2};", sst.ChainId, one.residueserial, one.residuename);
                        streamWriter.Write("{0},{1};", two.residueserial, two.residuename);
                        streamWriter.WriteLine("Distance:{0:F3}", q);
                    }
                }
            }
            streamdata.WriteLine();
            Queue<double> T = new Queue<double>();
            streamdata.WriteLine("Sheet:");
            foreach (double TempC in sheetdistance)
            {
                if (TempC > 0.000)
                {
                    T.Enqueue(TempC);
                    streamdata.Write("{0:F3},", TempC);
                }
            }
            if (T.Count != 0)
                streamWriter.WriteLine("All sheet's min={0:F3},max={1:F3},E={2:F3}", T.Min(), T.Max(), T.Average());
            streamWriter.Close();
            streamdata.Close();
        }

        //将残基移动至（X,Y,Z）(修改坐标实现中心移动)
        //将残基所有原子移动指定距离
        static Residue ParallelMoveResidue(Residue ResidueIn, double XArray, double YArray, double ZArray)
        {
            // Returns a translated copy. Fields are copied one by one and each coordinate gets its
            // offset, so a null atom queue stays null.
            Residue R = new Residue();
            R.residueserial = ResidueIn.residueserial;
            R.residuename = ResidueIn.residuename;
            R.iCode = ResidueIn.iCode;
            if (ResidueIn.atoms != null)
            {
                R.atoms = new Queue<Atom>();
                foreach (Atom atom in ResidueIn.atoms)
                {
                    Atom A = new Atom();
                    A.altLoc = atom.altLoc;
                    A.atom = atom.atom;
                    A.atomserial = atom.atomserial;
                    A.atomtype = atom.atomtype;
                    A.charge = atom.charge;
                    A.element = atom.element;
                    A.occupancy = atom.occupancy;
                    A.tempfactor = atom.tempfactor;
                    A.Xlaber = atom.Xlaber + XArray;
                    A.Ylaber = atom.Ylaber + YArray;
                    A.Zlaber = atom.Zlaber + ZArray;
                    R.atoms.Enqueue(A);
                }
            }
            return R;
        }

        //将残基中CA原子移动至原点
        static Protein CAParaMoveEachResidue(Protein ProteinIn)
        {
            // Moves each residue so its CA lands on the origin. CA at (12.0, -3.5, 7.1) gives
            // offsets (-12.0, 3.5, -7.1). A residue without CA keeps zero offsets and stays where
            // it is. HETATM groups are not carried over.
            Protein ProteinTemp = new Protein();
            ProteinTemp.proteinname = ProteinIn.proteinname;
            ProteinTemp.proteinmessage = CopyToNewMessage(ProteinIn.proteinmessage);
            if (ProteinIn.chains != null)
            {
                ProteinTemp.chains = new Queue<Chain>();
                foreach (Chain chain in ProteinIn.chains)
                {
                    Chain C = new Chain();
                    C.chainID = chain.chainID;
                    if (chain.residues != null)
                    {
                        C.residues = new Queue<Residue>();
                        foreach (Residue residue in chain.residues)
                        {
                            double XArray = 0;
                            double YArray = 0;
                            double ZArray = 0;
                            if (residue.atoms != null)
                            {
                                foreach (Atom atom in residue.atoms)
                                {
                                    // If several CA atoms exist, the last one sets the offsets.
                                    if (atom.atomtype == "CA")
                                    {
                                        XArray = -atom.Xlaber;
                                        YArray = -atom.Ylaber;
                                        ZArray = -atom.Zlaber;
                                    }
                                }
                            }
                            Residue R = ParallelMoveResidue(residue, XArray, YArray, ZArray);
                            C.residues.Enqueue(R);
                        }
                    }
                    ProteinTemp.chains.Enqueue(C);
                }
            }
            return ProteinTemp;
        }

        //残基CA,C,N平面垂直(0,1,0)，CA在原点，C在（X,0,0）
        static Residue RevolveResidue(Residue ResidueIn, string AtomOneType, string AtomTwoType, string AtomThreeType, string ProteinName = "")
        {
            // Builds a frame from three named atoms: X points from atom one to atom two, Z is X
            // crossed with (atom three minus atom one), and Y is Z crossed with X. With CA, C, N
            // this puts C on the positive X axis and N in the XY plane with positive Y.
            Residue R = new Residue();
            R.residuename = ResidueIn.residuename;
            R.residueserial = ResidueIn.residueserial;
            R.iCode = ResidueIn.iCode;
            if (ResidueIn.atoms != null)
            {
                R.atoms = new Queue<Atom>();
                if (ResidueIn.atoms.Count() != 0)
                {
                    Atom UnitX = new Atom();
                    Atom UnitY = new Atom();
                    Atom UnitZ = new Atom();
                    int flag = 0;
                    // Each lookup keeps the last atom with that name. If any name is missing, a
                    // message is printed and the process exits with status 0.
                    foreach (Atom a in ResidueIn.atoms)
                    {
                        if (a.atomtype == AtomOneType)
                        {
                            UnitX = CopyToNewAtom(a);
                            flag = 1;
                        }
                    }
                    if (flag != 1)
                    {
                        Console.WriteLine("Residue {0},{1},{2} doesn't contain {3} Atom", ProteinName, ResidueIn.residuename, ResidueIn.residueserial, AtomOneType);
                        Environment.Exit(0);
                    }
                    flag = 0;
                    foreach (Atom a in ResidueIn.atoms)
                    {
                        if (a.atomtype == AtomTwoType)
                        {
                            UnitY = CopyToNewAtom(a);
                            flag = 1;
                        }
                    }
                    if (flag != 1)
                    {
                        Console.WriteLine("Residue {0},{1},{2} doesn't contain {3} Atom", ProteinName, ResidueIn.residuename, ResidueIn.residueserial,AtomTwoType);
                        Environment.Exit(0);
                    }
                    flag = 0;
                    foreach (Atom a in ResidueIn.atoms)
                    {
                        if (a.atomtype == AtomThreeType)
                        {
                            UnitZ = CopyToNewAtom(a);
                            flag = 1;
                        }
                    }
                    if (flag != 1)
                    {
                        Console.WriteLine("Residue {0},{1},{2} doesn't contain {3} Atom", ProteinName, ResidueIn.residuename, ResidueIn.residueserial, AtomThreeType);
                        Environment.Exit(0);
                    }
                    //确定单位向量
                    Vector3D ux = new Vector3D();
                    ux.X = 1;
                    ux.Y = 0;
                    ux.Z = 0;
                    Vector3D uy = new Vector3D();
                    uy.X = 0;
                    uy.Y = 1;
                    uy.Z = 0;
                    Vector3D uz = new Vector3D();
                    uz.X = 0;
                    uz.Y = 0;
                    uz.Z = 1;
                    //原子方向
                    Vector3D RotationAtom = new Vector3D();
                    // The axis vectors are differences between atoms, so they depend only on
                    // relative positions. The rotation below still turns about the origin, not
                    // atom one.
                    RotationAtom.X = UnitY.Xlaber - UnitX.Xlaber;
                    RotationAtom.Y = UnitY.Ylaber - UnitX.Ylaber;
                    RotationAtom.Z = UnitY.Zlaber - UnitX.Zlaber;
                    Vector3D RotationZAtom = new Vector3D();
                    RotationZAtom.X = UnitZ.Xlaber - UnitX.Xlaber;
                    RotationZAtom.Y = UnitZ.Ylaber - UnitX.Ylaber;
                    RotationZAtom.Z = UnitZ.Zlaber - UnitX.Zlaber;
                    //确定旋转后的新单位向量
                    Vector3D UnitNewX = RotationAtom;
                    // If the three atoms lie on one line, this cross product is zero and
                    // CosVectorCrossAngle ends the process.
                    Vector3D UnitNewZ = VectorCrossProduct(RotationAtom, RotationZAtom);
                    Vector3D UnitNewY = VectorCrossProduct(UnitNewZ, UnitNewX);
                    //计算角余弦
                    Vector3D CosValue = new Vector3D();
                    // The cosines against the unit axes are just the normalized new axis. Each
                    // cosine vector is one row of the rotation matrix.
                    CosValue.X = CosVectorCrossAngle(UnitNewX, ux);
                    CosValue.Y = CosVectorCrossAngle(UnitNewX, uy);
                    CosValue.Z = CosVectorCrossAngle(UnitNewX, uz);
                    Vector3D CosValue1 = new Vector3D();
                    CosValue1.X = CosVectorCrossAngle(UnitNewY, ux);
                    CosValue1.Y = CosVectorCrossAngle(UnitNewY, uy);
                    CosValue1.Z = CosVectorCrossAngle(UnitNewY, uz);
                    Vector3D CosValue2 = new Vector3D();
                    CosValue2.X = CosVectorCrossAngle(UnitNewZ, ux);
                    CosValue2.Y = CosVectorCrossAngle(UnitNewZ, uy);
                    CosValue2.Z = CosVectorCrossAngle(UnitNewZ, uz);
                    //遍历残基中所有的原子
                    foreach (Atom A in ResidueIn.atoms)
                    {
                        // Each new coordinate is the dot product of a normalized axis with the
                        // atom's old position. The rotation therefore keeps atom one in place only
                        // when it is already at the origin, which is why Main calls
                        // CAParaMoveEachResidue first. For example, with CA at the origin and C at
                        // (0,1.5,0), C becomes (1.5,0,0).
                        Atom ATemp = CopyToNewAtom(A);
                        Vector3D VectorTemp = new Vector3D();
                        VectorTemp.X = A.Xlaber;
                        VectorTemp.Y = A.Ylaber;
                        VectorTemp.Z = A.Zlaber;
                        ATemp.Xlaber = VectorMultiply(CosValue, VectorTemp);
                        ATemp.Ylaber = VectorMultiply(CosValue1, VectorTemp);
                        ATemp.Zlaber = VectorMultiply(CosValue2, VectorTemp);
                        R.atoms.Enqueue(ATemp);
                    }

                }
            }
            return R;
        }

        /// <summary>
        /// Rotates every residue into its own frame. The message and name are copied and HETATM
        /// groups are not carried over. A residue missing a reference atom ends the whole run.
        /// </summary>
        static Protein RevolveEachResidue(Protein ProteinIn, string AtomOneType, string AtomTwoType, string AtomThreeType)
        {
            Protein ProteinTemp = new Protein();
            ProteinTemp.proteinmessage = CopyToNewMessage(ProteinIn.proteinmessage);
            ProteinTemp.proteinname = ProteinIn.proteinname;
            if (ProteinIn.chains != null)
            {
                ProteinTemp.chains = new Queue<Chain>();
                if (ProteinIn.chains.Count() != 0)
                {
                    foreach (Chain chain in ProteinIn.chains)
                    {
                        Chain C = new Chain();
                        C.chainID = chain.chainID;
                        if (chain.residues != null)
                        {
                            C.residues = new Queue<Residue>();
                            if (chain.residues.Count() != 0)
                            {
                                foreach (Residue residue in chain.residues)
                                {
                                    Residue R = RevolveResidue(residue, AtomOneType, AtomTwoType, AtomThreeType, ProteinIn.proteinname);
                                    C.residues.Enqueue(R);
                                }

                            }
                        }
                        ProteinTemp.chains.Enqueue(C);
                    }
                }
            }
            return ProteinTemp;
        }

        private struct AminoPair
        {
            /// <summary>
            /// Two residues that sit next to each other in a chain's queue, in queue order.
            /// </summary>
            public Residue HeadResidue;
            public Residue TailResidue;
        }

        private struct AminoPairList
        {
            /// <summary>
            /// The name is the head residue name followed by the tail name, so "ALAGLY" and
            /// "GLYALA" are separate groups.
            /// </summary>
            public string PairName;
            public Queue<AminoPair> Pair;
        }

        enum ResName
        {
            /// <summary>
            /// Member order lines up with ResCharName and sets the order of DivideByResidue's
            /// output.
            /// </summary>
            GLY, ALA, ARG, SER, GLU,
            VAL, LEU, ASN, THR, HIS,
            PHE, MET, TRP, LYS, ASP,
            GLN, PRO, CYS, TYR, ILE
        }
        enum HydrophilicAmino
        {
            GLY, SER, THR, CYS, TYR, ASN,
            GLN, GLU, LYS, ARG, HIS, ASP
        }
        enum HydrophobicAmino
        {
            ALA, VAL, LEU, ILE, PRO,
            PHE, TRP, MET
        }

        static Queue<AminoPairList> GetAminoPairs(Queue<Protein> ProteinsIn)
        {
            // Groups every pair of neighbouring residues in each chain of each protein by their
            // joined names. Neighbours are taken by queue position, not serial, so gaps are only
            // filtered later by IsAminoPairLegal.
            Queue<AminoPairList> PairList = new Queue<AminoPairList>();
            foreach (Protein ptemp in ProteinsIn)
            {
                foreach (Chain CHtemp in ptemp.chains)
                {
                    for (int i = 0; i < CHtemp.residues.Count() - 1; i++)
                    {
                        if (PairList == null || PairList.Count() == 0)
                        {
                            AminoPairList APLIST = new AminoPairList();
                            APLIST.PairName = CHtemp.residues.ElementAt(i).residuename + CHtemp.residues.ElementAt(i + 1).residuename;
                            APLIST.Pair = new Queue<AminoPair>();
                            AminoPair apair = new AminoPair();
                            apair.HeadResidue = CHtemp.residues.ElementAt(i);
                            apair.TailResidue = CHtemp.residues.ElementAt(i + 1);
                            APLIST.Pair.Enqueue(apair);
                            PairList.Enqueue(APLIST);
                        }
                        else
                        {
                            bool flag = false;
                            string NameTemp = CHtemp.residues.ElementAt(i).residuename + CHtemp.residues.ElementAt(i + 1).residuename;
                            // Each list from the loop is a struct copy, but its Pair queue is
                            // shared with the stored list, so enqueuing here updates the stored
                            // group. Names are unique, so at most one group matches.
                            foreach (AminoPairList ALtemp in PairList)
                            {
                                if (ALtemp.PairName == NameTemp)
                                {
                                    flag = true;
                                    AminoPair apair = new AminoPair();
                                    apair.HeadResidue = CHtemp.residues.ElementAt(i);
                                    apair.TailResidue = CHtemp.residues.ElementAt(i + 1);
                                    ALtemp.Pair.Enqueue(apair);
                                }
                            }
                            if (!flag)
                            {
                                AminoPairList APLIST = new AminoPairList();
                                APLIST.PairName = CHtemp.residues.ElementAt(i).residuename + CHtemp.residues.ElementAt(i + 1).residuename;
                                APLIST.Pair = new Queue<AminoPair>();
                                AminoPair apair = new AminoPair();
                                apair.HeadResidue = CHtemp.residues.ElementAt(i);
                                apair.TailResidue = CHtemp.residues.ElementAt(i + 1);
                                APLIST.Pair.Enqueue(apair);
                                PairList.Enqueue(APLIST);
                            }
                        }
                    }
                }
            }
            return PairList;
        }

        static AminoPairList CAParalleMovePairResidue(AminoPairList AminoPairIn)
        {
            // Moves both residues by the same offset, the negated position of the head residue's
            // CA. This puts the head CA at the origin and keeps the tail where it sits relative to
            // the head.
            AminoPairList AminoPairOut = new AminoPairList();
            AminoPairOut.PairName = AminoPairIn.PairName;
            if (AminoPairIn.Pair != null)
            {
                AminoPairOut.Pair = new Queue<AminoPair>();
                if (AminoPairIn.Pair.Count() != 0)
                {
                    foreach (AminoPair APtemp in AminoPairIn.Pair)
                    {
                        double XArray = 0;
                        double YArray = 0;
                        double ZArray = 0;

                        // If the head has no CA the offsets stay 0 and the pair is not moved.
                        foreach (Atom atomtemp in APtemp.HeadResidue.atoms)
                        {
                            if (atomtemp.atomtype == "CA")
                            {
                                XArray = -atomtemp.Xlaber;
                                YArray = -atomtemp.Ylaber;
                                ZArray = -atomtemp.Zlaber;
                            }
                        }

                        AminoPair APout = new AminoPair();
                        APout.HeadResidue = ParallelMoveResidue(APtemp.HeadResidue, XArray, YArray, ZArray);
                        APout.TailResidue = ParallelMoveResidue(APtemp.TailResidue, XArray, YArray, ZArray);

                        AminoPairOut.Pair.Enqueue(APout);
                    }
                }
            }
            return AminoPairOut;
        }

        static AminoPair RevolveAminoPair(AminoPair AminoPairIn, string AtomOneType, string AtomTwoType, string AtomThreeType)
        {
            // Uses the same frame construction as RevolveResidue, taken from the head residue's
            // atoms only, and applies it to both residues. The tail's position is then expressed
            // in the head's frame. The head's first atom must already be at the origin.
            AminoPair APtemp = new AminoPair();

            APtemp.HeadResidue = CopyToNewResidue(AminoPairIn.HeadResidue);
            APtemp.HeadResidue.atoms.Clear();
            APtemp.TailResidue = CopyToNewResidue(AminoPairIn.TailResidue);
            APtemp.TailResidue.atoms.Clear();

            Atom UnitX = new Atom();
            Atom UnitY = new Atom();
            Atom UnitZ = new Atom();
            int flag = 0;
            // As in RevolveResidue, the last matching atom wins, and a missing name ends the
            // process with status 0.
            foreach (Atom a in AminoPairIn.HeadResidue.atoms)
            {
                if (a.atomtype == AtomOneType)
                {
                    UnitX = CopyToNewAtom(a);
                    flag = 1;
                }
            }
            if (flag != 1)
            {
                Console.WriteLine("Residue {0} doesn't contain {1} Atom", AminoPairIn.HeadResidue.residuename, AtomOneType);
                Environment.Exit(0);
            }
            flag = 0;
            foreach (Atom a in AminoPairIn.HeadResidue.atoms)
            {
                if (a.atomtype == AtomTwoType)
                {
                    UnitY = CopyToNewAtom(a);
                    flag = 1;
                }
            }
            if (flag != 1)
            {
                Console.WriteLine("Residue {0} doesn't contain {1} Atom", AminoPairIn.HeadResidue.residuename, AtomTwoType);
                Environment.Exit(0);
            }
            flag = 0;
            foreach (Atom a in AminoPairIn.HeadResidue.atoms)
            {
                if (a.atomtype == AtomThreeType)
                {
                    UnitZ = CopyToNewAtom(a);
                    flag = 1;
                }
            }
            if (flag != 1)
            {
                Console.WriteLine("Residue {0} doesn't contain {1} Atom", AminoPairIn.HeadResidue.residuename, AtomThreeType);
                Environment.Exit(0);
            }
            //确定单位向量
            Vector3D ux = new Vector3D();
            ux.X = 1;
            ux.Y = 0;
            ux.Z = 0;
            Vector3D uy = new Vector3D();
            uy.X = 0;
            uy.Y = 1;
            uy.Z = 0;
            Vector3D uz = new Vector3D();
            uz.X = 0;
            uz.Y = 0;
            uz.Z = 1;
            //原子方向
            Vector3D RotationAtom = new Vector3D();
            RotationAtom.X = UnitY.Xlaber - UnitX.Xlaber;
            RotationAtom.Y = UnitY.Ylaber - UnitX.Ylaber;
            RotationAtom.Z = UnitY.Zlaber - UnitX.Zlaber;
            Vector3D RotationZAtom = new Vector3D();
            RotationZAtom.X = UnitZ.Xlaber - UnitX.Xlaber;
            RotationZAtom.Y = UnitZ.Ylaber - UnitX.Ylaber;
            RotationZAtom.Z = UnitZ.Zlaber - UnitX.Zlaber;
            //确定旋转后的新单位向量
            Vector3D UnitNewX = RotationAtom;
            // Collinear reference atoms give a zero vector here and end the process.
            Vector3D UnitNewZ = VectorCrossProduct(RotationAtom, RotationZAtom);
            Vector3D UnitNewY = VectorCrossProduct(UnitNewZ, UnitNewX);
            //计算角余弦
            Vector3D CosValue = new Vector3D();
            CosValue.X = CosVectorCrossAngle(UnitNewX, ux);
            CosValue.Y = CosVectorCrossAngle(UnitNewX, uy);
            CosValue.Z = CosVectorCrossAngle(UnitNewX, uz);
            Vector3D CosValue1 = new Vector3D();
            CosValue1.X = CosVectorCrossAngle(UnitNewY, ux);
            CosValue1.Y = CosVectorCrossAngle(UnitNewY, uy);
            CosValue1.Z = CosVectorCrossAngle(UnitNewY, uz);
            Vector3D CosValue2 = new Vector3D();
            CosValue2.X = CosVectorCrossAngle(UnitNewZ, ux);
            CosValue2.Y = CosVectorCrossAngle(UnitNewZ, uy);
            CosValue2.Z = CosVectorCrossAngle(UnitNewZ, uz);
            //遍历残基中所有的原子,更改头残基所有原子的坐标
            foreach (Atom A in AminoPairIn.HeadResidue.atoms)
            {
                // Head atoms are projected onto the new axes.
                Atom ATemp = CopyToNewAtom(A);
                Vector3D VectorTemp = new Vector3D();
                VectorTemp.X = A.Xlaber;
                VectorTemp.Y = A.Ylaber;
                VectorTemp.Z = A.Zlaber;
                ATemp.Xlaber = VectorMultiply(CosValue, VectorTemp);
                ATemp.Ylaber = VectorMultiply(CosValue1, VectorTemp);
                ATemp.Zlaber = VectorMultiply(CosValue2, VectorTemp);
                APtemp.HeadResidue.atoms.Enqueue(ATemp);
            }
            //遍历残基中所有的原子,更改尾残基所有原子的坐标
            foreach (Atom A in AminoPairIn.TailResidue.atoms)
            {
                // Tail atoms use the head's rotation, not their own frame.
                Atom ATemp = CopyToNewAtom(A);
                Vector3D VectorTemp = new Vector3D();
                VectorTemp.X = A.Xlaber;
                VectorTemp.Y = A.Ylaber;
                VectorTemp.Z = A.Zlaber;
                ATemp.Xlaber = VectorMultiply(CosValue, VectorTemp);
                ATemp.Ylaber = VectorMultiply(CosValue1, VectorTemp);
                ATemp.Zlaber = VectorMultiply(CosValue2, VectorTemp);
                APtemp.TailResidue.atoms.Enqueue(ATemp);
            }
            return APtemp;
        }

        static AminoPairList RevolveAminoPairList(AminoPairList AminoPairListIn, string AtomOneType, string AtomTwoType, string AtomThreeType, string Mode, string Legal)
        {
            // With Legal set to "true" (any case), only pairs passing IsAminoPairLegal are kept.
            // Mode "all" rotates every atom, while "main" first reduces both residues to N, CA, C
            // and O. Any other mode leaves the queue empty.
            AminoPairList APL = new AminoPairList();
            APL.PairName = AminoPairListIn.PairName;
            if (AminoPairListIn.Pair != null)
            {
                APL.Pair = new Queue<AminoPair>();
                if (AminoPairListIn.Pair.Count() != 0)
                {
                    foreach (AminoPair Ptemp in AminoPairListIn.Pair)
                    {
                        //我们所需要的正确的氨基酸对，，，作用在于将某些错误的数据去除
                        if (Legal.ToLower() == "true")
                        {
                            // The legality check uses the CA distance, which a translation does
                            // not change, so it gives the same answer after
                            // CAParalleMovePairResidue.
                            if (IsAminoPairLegal(Ptemp))
                            {
                                // Both modes rotate using the same three reference atom names, so
                                // in "main" mode those names must be backbone atoms.
                                if (Mode.ToLower() == "all")
                                {
                                    AminoPair APT = RevolveAminoPair(Ptemp, AtomOneType, AtomTwoType, AtomThreeType);
                                    APL.Pair.Enqueue(APT);
                                }
                                if (Mode.ToLower() == "main")
                                {
                                    AminoPair APt = new AminoPair();
                                    APt.HeadResidue = GetResidueMainAtom(Ptemp.HeadResidue);
                                    APt.TailResidue = GetResidueMainAtom(Ptemp.TailResidue);

                                    AminoPair APT = RevolveAminoPair(APt, AtomOneType, AtomTwoType, AtomThreeType);
                                    APL.Pair.Enqueue(APT);
                                }
                            }
                        }
                        else
                        {
                            if (Mode.ToLower() == "all")
                            {
                                AminoPair APT = RevolveAminoPair(Ptemp, AtomOneType, AtomTwoType, AtomThreeType);
                                APL.Pair.Enqueue(APT);
                            }
                            if (Mode.ToLower() == "main")
                            {
                                AminoPair APt = new AminoPair();
                                APt.HeadResidue = GetResidueMainAtom(Ptemp.HeadResidue);
                                APt.TailResidue = GetResidueMainAtom(Ptemp.TailResidue);

                                AminoPair APT = RevolveAminoPair(APt, AtomOneType, AtomTwoType, AtomThreeType);
                                APL.Pair.Enqueue(APT);
                            }
                        }
                    }
                }
            }
            return APL;
        }

        static Residue GetCAAtom(Residue ResidueIn)
        {
            // Keeps only atoms named CA. A residue can end up with zero or with several such
            // atoms.
            Residue ResidueOut = new Residue();

            ResidueOut.residuename = ResidueIn.residuename;
            ResidueOut.residueserial = ResidueIn.residueserial;
            ResidueOut.iCode = ResidueIn.iCode;

            if (ResidueIn.atoms != null)
            {
                ResidueOut.atoms = new Queue<Atom>();
                if (ResidueIn.atoms.Count() != 0)
                {
                    foreach (Atom atomin in ResidueIn.atoms)
                    {
                        if (atomin.atomtype == "CA")
                        {
                            Atom atom = CopyToNewAtom(atomin);
                            ResidueOut.atoms.Enqueue(atom);
                        }
                    }
                }
            }
            return ResidueOut;
        }

        static Chain GetCAResidue(Chain ChainIn)
        {
            // Applies GetCAAtom to every residue, keeping the chain ID and residue order.
            Chain ChainOut = new Chain();
            ChainOut.chainID = ChainIn.chainID;
            if (ChainIn.residues != null)
            {
                ChainOut.residues = new Queue<Residue>();
                if (ChainIn.residues.Count() != 0)
                {
                    foreach (Residue residuetemp in ChainIn.residues)
                    {
                        Residue resTemp = GetCAAtom(residuetemp);
                        ChainOut.residues.Enqueue(resTemp);
                    }
                }
            }
            return ChainOut;
        }

        static Protein GetCAChain(Protein ProteinIn)
        {
            // Keeps only CA atoms in every protein chain. HETATM groups are not carried over.
            Protein ProteinOut = new Protein();
            ProteinOut.proteinname = ProteinIn.proteinname;
            // The message struct is copied by value, but its queues are shared with the input.
            ProteinOut.proteinmessage = ProteinIn.proteinmessage;
            if (ProteinIn.chains != null)
            {
                ProteinOut.chains = new Queue<Chain>();
                if (ProteinIn.chains.Count() != 0)
                {
                    foreach (Chain chaintemp in ProteinIn.chains)
                    {
                        Chain ChTemp = GetCAResidue(chaintemp);
                        ProteinOut.chains.Enqueue(ChTemp);
                    }
                }
            }
            return ProteinOut;
        }

        static AminoPairList GetAminoPairListCAAtom(AminoPairList AminoPairListIn)
        {
            // Reduces both residues of every pair to their CA atoms. After rotation, the tail's CA
            // position is given in the head residue's frame.
            AminoPairList APLOut = new AminoPairList();
            APLOut.PairName = AminoPairListIn.PairName;
            if (AminoPairListIn.Pair != null)
            {
                APLOut.Pair = new Queue<AminoPair>();
                if (AminoPairListIn.Pair.Count() != 0)
                {
                    foreach (AminoPair apairTemp in AminoPairListIn.Pair)
                    {
                        AminoPair APtemp = new AminoPair();
                        APtemp.HeadResidue = GetCAAtom(apairTemp.HeadResidue);
                        APtemp.TailResidue = GetCAAtom(apairTemp.TailResidue);
                        APLOut.Pair.Enqueue(APtemp);
                    }
                }
            }
            return APLOut;
        }

        static void WriteAminoPairPDB(AminoPairList AminoPairsIn, string OutPath)
        {
            // Writes every pair of one group as a single chain 'A'. Residues are renumbered 1, 2,
            // 3 and so on, and atoms are renumbered without gaps. So two pairs of four backbone
            // atoms per residue give residues 1 to 4 and atoms 1 to 16.
            Protein ProteinTemp = new Protein();
            ProteinTemp.proteinname = AminoPairsIn.PairName;
            ProteinTemp.chains = new Queue<Chain>();
            Chain ChainTemp = new Chain();
            ChainTemp.chainID = 'A';
            ChainTemp.residues = new Queue<Residue>();
            // The counters run across the whole group, so numbers never repeat within the file.
            int resserial = 0, atomserial = 0;
            foreach (AminoPair ap in AminoPairsIn.Pair)
            {
                Residue ResTemp = CopyToNewResidue(ap.HeadResidue);
                resserial++;
                ResTemp.residueserial = resserial;
                ResTemp.atoms.Clear();
                foreach (Atom atomtemp in ap.HeadResidue.atoms)
                {
                    Atom atemp1 = CopyToNewAtom(atomtemp);
                    atomserial++;
                    atemp1.atomserial = atomserial;
                    ResTemp.atoms.Enqueue(atemp1);
                }
                ChainTemp.residues.Enqueue(ResTemp);

                Residue ResTemp1 = CopyToNewResidue(ap.TailResidue);
                resserial++;
                ResTemp1.residueserial = resserial;
                ResTemp1.atoms.Clear();
                foreach (Atom atomtemp in ap.TailResidue.atoms)
                {
                    Atom atemp1 = CopyToNewAtom(atomtemp);
                    atomserial++;
                    atemp1.atomserial = atomserial;
                    ResTemp1.atoms.Enqueue(atemp1);
                }
                ChainTemp.residues.Enqueue(ResTemp1);
            }
            ProteinTemp.chains.Enqueue(ChainTemp);
            OutputChains(ProteinTemp, "all", "none", OutPath);
        }

        //获取用于定义表面残基和埋藏残基的chain
        static Chain GetChainLDepth(Chain ChainData, string Mode, string Pattern, double LocalR = 99999)
        {
            // Scores each output atom by adding unit vectors toward the reference atoms, every one
            // of them in "global" mode or only those within LocalR in "local" mode, and setting
            // occupancy to 1 minus the length of the sum over (count+1). Neighbours on opposite
            // sides cancel out and give 1, while one neighbour gives 1 − 1/2 = 0.5.
            Chain Result = new Chain();
            Result.chainID = ChainData.chainID;
            Result.residues = new Queue<Residue>();
            Chain OutPutChain = new Chain();
            Chain ComputerChain = new Chain();
            // Mode has the form "<output>-<reference>", each "atom" or "residue" in any case,
            // where "residue" means CA atoms only. Without a '-', the first part is empty and the
            // process exits with status 1.
            int index = Mode.IndexOf('-');
            string OutPutD = Mode.Substring(0, Math.Max(index, 0)).ToLower();
            string ComputerD = Mode.Substring(index + 1).ToLower();
            // The output part chooses which atoms get a score. The reference part chooses which
            // atoms are added into each sum.
            if (OutPutD == "atom")
            {
                OutPutChain = CopyToNewChain(ChainData);
            }
            else if (OutPutD == "residue")
            {
                OutPutChain = GetCAResidue(ChainData);
            }
            else
            {
                Console.WriteLine("mode first argument is wrong!");
                Environment.Exit(1);
            }
            if (ComputerD == "atom")
            {
                ComputerChain = CopyToNewChain(ChainData);
            }
            else if (ComputerD == "residue")
            {
                ComputerChain = GetCAResidue(ChainData);
            }
            else
            {
                Console.WriteLine("mode last argument is wrong!");
                Environment.Exit(1);
            }
            foreach (Residue res1 in OutPutChain.residues)
            {
                Residue res = CopyToNewResidue(res1);
                res.atoms.Clear();
                foreach (Atom atom1 in res1.atoms)
                {
                    Atom atom = CopyToNewAtom(atom1);
                    atom.occupancy = 0;
                    atom.tempfactor = 0;
                    int count = 0;
                    Vector3D Origin = new Vector3D();
                    Origin.X = atom1.Xlaber;
                    Origin.Y = atom1.Ylaber;
                    Origin.Z = atom1.Zlaber;
                    Vector3D resultVector = new Vector3D();
                    resultVector.X = 0;
                    resultVector.Y = 0;
                    resultVector.Z = 0;
                    // Each score looks at every reference atom, so the cost grows with output
                    // atoms times reference atoms.
                    foreach (Residue res0 in ComputerChain.residues)
                    {
                        foreach (Atom atom0 in res0.atoms)
                        {
                            Vector3D vtemp = VectorSubtract(new Vector3D() { X = atom0.Xlaber, Y = atom0.Ylaber, Z = atom0.Zlaber }, Origin);
                            double VectorNumber = VectorNorm(vtemp);
                            // A reference atom at exactly the same position, including the atom
                            // itself, has no direction and is skipped.
                            if (VectorNumber == 0)
                            {
                                continue;
                            }
                            else
                            {
                                vtemp.X = vtemp.X / VectorNumber;
                                vtemp.Y = vtemp.Y / VectorNumber;
                                vtemp.Z = vtemp.Z / VectorNumber;
                                // The pattern is only checked when a non-zero vector is found. An
                                // unknown pattern then exits with status 1.
                                if (Pattern.ToLower() == "global")
                                {
                                    resultVector = VectorPlus(resultVector, vtemp);
                                    count++;
                                }
                                else if (Pattern.ToLower() == "local")
                                {

                                    if (VectorNumber <= LocalR)
                                    {
                                        resultVector = VectorPlus(resultVector, vtemp);
                                        count++;
                                    }
                                }
                                else
                                {
                                    Console.WriteLine("pattern argument is wrong!");
                                    Environment.Exit(1);
                                }
                            }

                        }
                    }
                    // The extra count keeps the denominator above zero, so an atom with no
                    // neighbours scores 1 − 0/1 = 1.
                    count++;
                    // The result falls between 0 and 1, because the sum of count unit vectors can
                    // be no longer than count.
                    atom.occupancy = 1-(VectorNorm(resultVector) / count);
                    if (atom.atomtype == "CA")
                    {
                        atom.tempfactor = atom.occupancy;
                    }
                    res.atoms.Enqueue(atom);
                }
                Result.residues.Enqueue(res);
            }
            // In a second pass, every atom's B-factor is set to its residue's CA score. The
            // per-atom score stays in occupancy.
            Chain FinalResult = new Chain();
            FinalResult.chainID = Result.chainID;
            FinalResult.residues = new Queue<Residue>();
            foreach (Residue resT in Result.residues)
            {
                Residue res = CopyToNewResidue(resT);
                res.atoms.Clear();
                Residue ca = GetCAAtom(resT);
                foreach (Atom at in resT.atoms)
                {
                    Atom atom = CopyToNewAtom(at);
                    // The first CA of the residue supplies the B-factor for all of that residue's
                    // atoms.
                    atom.tempfactor = ca.atoms.ElementAt(0).tempfactor;
                    res.atoms.Enqueue(atom);
                }
                FinalResult.residues.Enqueue(res);
            }
            return FinalResult;
        }

        static void GetLDepthLig(Protein ProteinIn, StreamWriter outputfile, StreamReader RSAfile)
        {
            if (ProteinIn.chains != null && ProteinIn.chains.Count() != 0)
            {
                // Works only on the first chain and the first residue of the first HETATM group,
                // treated as the ligand.
                Chain ChainIn = ProteinIn.chains.ElementAt(0);
                // Atoms are scored by local depth with radius 10 and by their distance to that
                // ligand.
                Residue metal = ProteinIn.hetchains.ElementAt(0).hetmols.ElementAt(0);
                Chain chData1 = GetChainLDepth(ChainIn, "Atom-Atom", "global");
                Chain chData2 = GetChainLDepth(ChainIn, "Atom-Atom", "local", 10);
                // Ligand distances are stored in the same chain, residue, atom order as the
                // writing loop below, so count indexes them directly.
                Queue<double> metalpocketdis = new Queue<double>();
                foreach (Residue resTemp in ChainIn.residues)
                {
                    foreach (Atom atomTemp in resTemp.atoms)
                    {
                        double q = GetDistance(atomTemp, metal);
                        metalpocketdis.Enqueue(q);
                    }
                }
                int count = 0;
                for (int i = 0; i < ChainIn.residues.Count(); i++)
                {
                    Residue r = ChainIn.residues.ElementAt(i);
                    for (int j = 0; j < r.atoms.Count(); j++)
                    {
                        Atom atomTem = r.atoms.ElementAt(j);
                        outputfile.Write("ATOM  ");
                        outputfile.Write("{0,5}", atomTem.atomserial);
                        outputfile.Write(" ");
                        // Uses the same atom-name alignment rule as OutputChains.
                        if (atomTem.atomtype.Length == 4 || Number.Contains(atomTem.atomtype.ElementAt(0)))
                            outputfile.Write(atomTem.atomtype.PadRight(4, ' '));
                        else
                        {
                            outputfile.Write(" ");
                            outputfile.Write(atomTem.atomtype.PadRight(3, ' '));
                        }
                        outputfile.Write(atomTem.altLoc);
                        // The residue name is written as stored, without the padding OutputChains
                        // applies.
                        outputfile.Write(r.residuename);
                        outputfile.Write(" ");
                        outputfile.Write(ChainIn.chainID);
                        outputfile.Write("{0,4}", r.residueserial);
                        outputfile.Write(r.iCode);
                        outputfile.Write("   ");
                        outputfile.Write("{0,8:f3}", atomTem.Xlaber);
                        outputfile.Write("{0,8:f3}", atomTem.Ylaber);
                        outputfile.Write("{0,8:f3}", atomTem.Zlaber);
                        // The occupancy column holds the local depth score, and the B-factor
                        // column holds the ligand distance.
                        outputfile.Write("{0,6:f2}", (chData2.residues.ElementAt(i).atoms.ElementAt(j).occupancy));
                        outputfile.Write("{0,6:f2}", metalpocketdis.ElementAt(count));
                        outputfile.Write("          ");
                        outputfile.Write(atomTem.element.PadLeft(2, ' '));
                        outputfile.Write(atomTem.charge.PadLeft(2, ' '));
                        outputfile.WriteLine();
                        count++;
                    }
                }
            }
            else
            {
                Console.WriteLine("Protein {0},cahin is null", ProteinIn.proteinname);
                Environment.Exit(0);
            }
        }

        static double GetLradius(Chain ChainIn, string Mode)
        {
            // Returns the distance between the atom with the highest global depth score and the
            // atom with the lowest.
            double result;
            double Max = 0;
            double Min = 99999;
            Vector3D MaxV = new Vector3D();
            Vector3D MinV = new Vector3D();
            // Uses global mode, so every atom of the chain is added into each score.
            Chain chData1 = GetChainLDepth(ChainIn, Mode, "global");
            foreach (Residue resTemp in chData1.residues)
            {
                foreach (Atom atomTemp in resTemp.atoms)
                {
                    // Strict comparisons keep the first atom found when scores tie.
                    if (atomTemp.occupancy > Max)
                    {
                        Max = atomTemp.occupancy;
                        MaxV.X = atomTemp.Xlaber;
                        MaxV.Y = atomTemp.Ylaber;
                        MaxV.Z = atomTemp.Zlaber;
                    }
                    if (atomTemp.occupancy < Min)
                    {
                        Min = atomTemp.occupancy;
                        MinV.X = atomTemp.Xlaber;
                        MinV.Y = atomTemp.Ylaber;
                        MinV.Z = atomTemp.Zlaber;
                    }
                }
            }
            // If no atom scores above 0 or below 99999, the matching position stays at the origin.
            result = VectorNorm(VectorSubtract(MaxV, MinV));
            return result;
        }

        static string GetPdbSeq(Chain ChainData)
        {
            // Turns residue names into one-letter codes using the position of the name in ResName.
            // Names not in the enum give 'X'. The match is exact and case-sensitive.
            string result = "";
            if (ChainData.residues != null && ChainData.residues.Count() != 0)
            {
                foreach (Residue Ctemp in ChainData.residues)
                {
                    int count = 0;
                    bool flag = false;
                    // Every name is compared even after a match. count tracks the enum index,
                    // which is also the index into ResCharName.
                    foreach (string reName in Enum.GetNames(typeof(ResName)))
                    {
                        if (reName == Ctemp.residuename)
                        {
                            result += ResCharName.ElementAt(count);
                            flag = true;
                        }
                        count++;
                    }
                    // Any residue name outside the twenty in ResName, such as "MSE", becomes 'X'.
                    if (!flag)
                    {
                        result += "X";
                    }
                }
            }
            return result;
        }

        static void GetPdbSeq(Protein ProteinData, string path)
        {
            // Writes "<name>.fasta" in FASTA form: a ">A" style line with the chain ID, then the
            // whole sequence on one line. A protein with no chains ends the process with status 0.
            StreamWriter streamWriter = new StreamWriter(path + ProteinData.proteinname + ".fasta");
            if (ProteinData.chains != null && ProteinData.chains.Count() != 0)
            {
                foreach (Chain Ctemp in ProteinData.chains)
                {
                    // Chains that share an ID get separate records with the same header.
                    streamWriter.WriteLine(">" + Ctemp.chainID);
                    streamWriter.WriteLine(GetPdbSeq(Ctemp));
                }
                streamWriter.Close();
            }
            else
            {
                Console.WriteLine("pdb file in null");
                Environment.Exit(0);
            }
        }

        static void Main(string[] args)
        {
            // A single help flag prints "read me.txt" from the working directory and exits.
            // Otherwise args[0] is the input, args[1] the output directory and args[2] the
            // command, with later arguments depending on the command.
            if (args.Length == 1 && (args[0].ToLower() == "-h" || args[0].ToLower() == "--h" || args[0].ToLower() == "-help" || args[0].ToLower() == "--help"))
            {
                // On .NET Core, GetEncoding("gb2312") only works after the code-pages provider has
                // been registered.
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                StreamReader readme = new StreamReader("read me.txt", Encoding.GetEncoding("gb2312"));
                Console.WriteLine(readme.ReadToEnd());
                readme.Close();
                Environment.Exit(0);
            }
            Queue<Protein> Proteins = new Queue<Protein>();
            // A file path is parsed directly. For a directory, every file in it is parsed with no
            // extension filter, so each must be a PDB file ending in ".pdb".
            if (File.Exists(args[0]))
            {
                Proteins.Enqueue(FormatData(args[0]));
            }
            else if (Directory.Exists(args[0]))
            {
                // Files are parsed one after another, and a malformed line throws from Convert,
                // which stops the run.
                string[] pdb = Directory.GetFiles(args[0]);
                foreach (string strTemp in pdb)
                    Proteins.Enqueue(FormatData(strTemp));
            }
            else
            {
                Console.WriteLine("No input file or directory!");
                Console.ReadKey();
                Environment.Exit(0);
            }

            //创建输出路径
            string outpath;
            // A missing trailing separator is added, because every writer joins this directory and
            // a file name by plain string concatenation.
            if (args[1].Last().ToString() != GetPathSymbol())
                outpath = args[1] + GetPathSymbol();
            else
                outpath = args[1];
            if (!Directory.Exists(outpath))
            {
                Directory.CreateDirectory(outpath);
            }

            //记录时间
            Stopwatch sp = new Stopwatch();
            sp.Start();

            // The command is matched without regard to case. An unknown command does nothing and
            // still prints the final message.
            switch (args[2].ToLower())
            {
                case "-getchains":
                    // args[3] is the chain selection, either letters like "AB" or "all". HETATM
                    // groups are not written.
                    foreach (Protein p in Proteins)
                        OutputChains(p, args[3], "none", outpath);
                    break;

                case "-deleteh":
                    foreach (Protein p in Proteins)
                    {
                        // Writes each protein without hydrogen atoms and without HETATM lines.
                        Protein protemp = CopyToNewProtein(DeleteHAtom(p));
                        OutputChains(protemp, "all", "none", outpath);
                    }
                    break;
                case "-sselecticode":
                    foreach (Protein p in Proteins)
                    {
                        // Writes each protein with one residue per serial where insertion codes
                        // repeat a position.
                        Protein protemps = CopyToNewProtein(SmartSelectiCode(p));
                        OutputChains(protemps, "all", "none", outpath);
                    }
                    break;

                case "-dselecticode":
                    foreach (Protein p in Proteins)
                    {
                        // Writes each protein keeping only residues with a blank insertion code.
                        Protein protempd = CopyToNewProtein(DefaultSelectiCode(p));
                        OutputChains(protempd, "all", "none", outpath);
                    }
                    break;

                // Writes one file per COMPND molecule for each protein.
                case "-divtomol":
                    foreach (Protein p in Proteins)
                        DivideIntoMolecule(p, outpath);
                    break;

                case "-selectmol":
                    // args[3] is either "id=<number>" or "name=<text>". The output file is named
                    // after the chain letters selected.
                    string ltemp = args[3];
                    //选择id
                    if (ltemp.ToLower().Contains("id="))
                    {
                        // Everything after the first '=' is the ID, so "id=2" gives "2".
                        string ID = ltemp.Substring(ltemp.IndexOf("=") + 1);
                        foreach (Protein p in Proteins)
                        {
                            Protein ProteinSelectmo = CopyToNewProtein(p);
                            ProteinSelectmo.chains = SelectMolecule(p, moleculeid: ID);
                            string name = "";
                            foreach (Chain C in ProteinSelectmo.chains)
                                name += C.chainID;
                            OutputChains(ProteinSelectmo, name, "none", outpath);
                        }
                    }
                    //选择Name
                    if (ltemp.ToLower().Contains("name="))
                    {
                        // The start is just after the '=', and the length is the argument length
                        // minus 5. For "name=heme" this gives "heme".
                        string Name = ltemp.Substring(ltemp.IndexOf("=") + 1, ltemp.Length - 5);
                        foreach (Protein p in Proteins)
                        {
                            Protein ProteinSelectmo = CopyToNewProtein(p);
                            ProteinSelectmo.chains = SelectMolecule(p, name: Name);
                            string name = "";
                            foreach (Chain C in ProteinSelectmo.chains)
                                name += C.chainID;
                            OutputChains(ProteinSelectmo, name, "none", outpath);
                        }
                    }
                    break;

                case "-changelabel":

                    foreach (Protein p in Proteins)
                    {
                        Protein ProteinLabel = CopyToNewProtein(p);
                        // The offsets are args[3] to args[5] and are parsed for each protein. For
                        // example, "1.5 0 -2" moves every atom by (1.5, 0, -2).
                        double X = Convert.ToDouble(args[3]);
                        double Y = Convert.ToDouble(args[4]);
                        double Z = Convert.ToDouble(args[5]);
                        ProteinLabel.chains = ChangeChainsLabel(ProteinLabel.chains, X, Y, Z);
                        OutputChains(ProteinLabel, "all", "none", outpath);
                    }
                    break;

                case "-predocking":
                    foreach (Protein p in Proteins)
                    {
                        // Writes each protein with hydrogens removed and insertion codes resolved,
                        // all chains, no HETATM.
                        Protein ProteinSelectmo = SmartSelectiCode(DeleteHAtom(p));
                        OutputChains(ProteinSelectmo, "all", "none", outpath);
                    }
                    break;

                case "-rosetta-predocking":
                    // Writes a directory per protein, and per molecule pair, holding PDB and
                    // option files.
                    PreDocking(Proteins, outpath);
                    break;

                //原子间距离标签
                case "-getdistance":
                    foreach (Protein p in Proteins)
                    {
                        // The cutoff is converted as a 16-bit integer, so it must be written as a
                        // whole number like "5".
                        int dis = Convert.ToInt16(args[3]);
                        GetDistance(dis, p, outpath);
                    }
                    break;

                case "-interaction":
                    foreach (Protein p in Proteins)
                    {
                        // Writes "Distance_<name>.dis" with residue pairs closer than 4 across
                        // chains.
                        Interaction(p, outpath);
                    }
                    break;

                case "-liginteraction":
                    foreach (Protein p in Proteins)
                    {
                        // Uses the first residue of the first HETATM group as the ligand. The
                        // distances end up in the occupancy and B-factor columns.
                        Protein pt = Liginteraction(p, p.hetchains.ElementAt(0).hetmols.ElementAt(0));
                        OutputChains(pt, "all", "none", outpath);
                    }
                    break;

                case "-sscadistance":
                    foreach (Protein p in Proteins)
                    {
                        Console.WriteLine("Run {0}", p.proteinname);
                        // Writes the CA distance files for helices and strands.
                        OutPutSSCADistance(p, outpath);
                    }
                    break;

                //求残基所有原子的位移，使残基的CA原子移到（X,0,0），CA,C,N构成的平面垂直(0,1,0)

                case "-caparamovetozero":
                    foreach (Protein p in Proteins)
                    {
                        Console.WriteLine("Run {0}", p.proteinname);
                        // Writes every residue moved so its CA sits at the origin.
                        OutputChains(CAParaMoveEachResidue(p), "all", "none", outpath);
                    }
                    break;

                case "-revallresidue":
                    foreach (Protein p in Proteins)
                    {
                        Console.WriteLine("Run {0}", p.proteinname);
                        // Each residue is moved to put its CA at the origin and then rotated using
                        // the three atom names from args[3] to args[5], uppercased, so "ca c n"
                        // works.
                        Protein pt = CopyToNewProtein(CAParaMoveEachResidue(p));
                        string atom1 = args[3].ToUpper();
                        string atom2 = args[4].ToUpper();
                        string atom3 = args[5].ToUpper();
                        // The first name should be CA, because rotation happens about the origin
                        // where the CA was moved.
                        OutputChains(RevolveEachResidue(pt, atom1, atom2, atom3), "all", "none", outpath);
                    }
                    break;

                case "-divbyresidue":
                    foreach (Protein ptemp in Proteins)
                    {
                        Console.WriteLine("Run {0}", ptemp.proteinname);
                        // Writes one file per standard residue name under a subdirectory per
                        // protein.
                        DivideByResidue(ptemp, outpath);
                    }
                    break;

                case "-getaminopair":
                    // Groups neighbouring pairs across all input proteins. outinfo.txt gets lines
                    // like "ALAGLY:17", counted before the legality filter, and a final total.
                    Queue<AminoPairList> pairs = GetAminoPairs(Proteins);
                    int total = 0;
                    StreamWriter Dat = new StreamWriter(outpath + "outinfo.txt");
                    foreach (AminoPairList APtemp in pairs)
                    {
                        Dat.WriteLine("{0}:{1}", APtemp.PairName, APtemp.Pair.Count);
                        total += APtemp.Pair.Count;
                        // Each group is moved to the head CA, rotated by CA, C, N using backbone
                        // atoms and the legality filter, and written as "<PairName>.pdb".
                        AminoPairList APTemp = CAParalleMovePairResidue(APtemp);
                        //默认主链
                        APTemp = RevolveAminoPairList(APTemp, "CA", "C", "N", "Main", "true");
                        WriteAminoPairPDB(APTemp, outpath);
                    }
                    Dat.WriteLine(total);
                    Dat.Close();
                    break;

                case "-getaminopair_dis":
                    Queue<AminoPairList> pairss = GetAminoPairs(Proteins);
                    foreach (AminoPairList APtemp in pairss)
                    {
                        AminoPairList APTemp = CAParalleMovePairResidue(APtemp);
                        //默认主链
                        APTemp = GetAminoPairListCAAtom(RevolveAminoPairList(APTemp, "CA", "C", "N", "Main", "true"));
                        if (!Directory.Exists(outpath))
                            Directory.CreateDirectory(outpath);
                        // Writes "<PairName>.dis" with two columns per pair: y²+z² and x²+y²+z² of
                        // the tail CA in the head frame. These are squared values, not distances.
                        string temp = outpath + APTemp.PairName + ".dis";
                        StreamWriter stream = new StreamWriter(temp);
                        stream.WriteLine("y2+z2          y2+z2+x2");
                        foreach (AminoPair ap in APTemp.Pair)
                        {
                            // After GetAminoPairListCAAtom the tail's first atom is its CA,
                            // provided the tail kept a CA atom.
                            double distance = Math.Pow(ap.TailResidue.atoms.ElementAt(0).Ylaber, 2);
                            distance += Math.Pow(ap.TailResidue.atoms.ElementAt(0).Zlaber, 2);
                            double distance1 = distance + Math.Pow(ap.TailResidue.atoms.ElementAt(0).Xlaber, 2);
                            stream.WriteLine("{0:F4}        {1:F4}", distance, distance1);
                        }
                        stream.Close();
                        WriteAminoPairPDB(APTemp, outpath);
                    }
                    break;

                case "-getcachain":
                    //去除氨基酸残基，只剩Ca
                    foreach (Protein p in Proteins)
                    {
                        // Writes every protein chain reduced to CA atoms.
                        OutputChains(GetCAChain(p), "all", "none", outpath);
                    }
                    break;

                case "-getldepth":
                    //arglen=4，一个值，undefined
                    //arglen=5，两个值，undefined，undefined
                    //arglen=6，三个值，defined，undefined，undefined
                    if (args.Length < 5)
                    {
                        Console.WriteLine("input mode and pattern argument");
                    }
                    else
                    {
                        // args[3] is the mode, such as "atom-atom", and args[4] the pattern,
                        // "global" or "local". Local also needs the radius in args[5].
                        string outputmode = args[3];
                        string patt = args[4];
                        if (patt.ToLower() == "local" && args.Length == 5)
                            Console.WriteLine("input local R argument");
                        else if (patt.ToLower() == "local")
                        {
                            // The radius is part of the output name, so
                            // "1abc_atom-atom_local10.pdb" is written for radius 10.
                            double localr = Convert.ToDouble(args[5]);
                            foreach (Protein p in Proteins)
                            {
                                Protein ProteinOutputLDepth = new Protein();
                                ProteinOutputLDepth.chains = new Queue<Chain>();
                                // Only protein chains are scored. The output protein has no HETATM
                                // groups and an empty message.
                                ProteinOutputLDepth.proteinname = p.proteinname + "_" + outputmode + "_" + patt + localr;
                                foreach (Chain Cs in p.chains)
                                {
                                    Chain sertemp = GetChainLDepth(Cs, outputmode, patt, localr);
                                    ProteinOutputLDepth.chains.Enqueue(sertemp);
                                }
                                OutputChains(ProteinOutputLDepth, "all", "none", outpath);
                            }
                        }
                        else
                        {
                            foreach (Protein p in Proteins)
                            {
                                Protein ProteinOutputLDepth = new Protein();
                                ProteinOutputLDepth.chains = new Queue<Chain>();
                                ProteinOutputLDepth.proteinname = p.proteinname + "_" + outputmode + "_" + patt;
                                foreach (Chain Cs in p.chains)
                                {
                                    Chain sertemp = GetChainLDepth(Cs, outputmode, patt);
                                    ProteinOutputLDepth.chains.Enqueue(sertemp);
                                }
                                OutputChains(ProteinOutputLDepth, "all", "none", outpath);
                            }
                        }
                    }
                    break;

                case "-rewriteallchain":
                    foreach (Protein p in Proteins)
                    {
                        // Hydrogens are removed and insertion codes resolved. Then only residues
                        // with a full N, CA, C, O backbone are kept, and all HETATM groups are
                        // written as well.
                        Protein ptemp = SmartSelectiCode(DeleteHAtom(p));
                        Protein ProteinOut = CopyToNewProtein(ptemp);
                        ProteinOut.chains.Clear();
                        foreach (Chain chTemp in ptemp.chains)
                        {
                            Chain ChainTemp = CopyToNewChain(chTemp);
                            ChainTemp.residues.Clear();
                            foreach (Residue rTemp in chTemp.residues)
                            {
                                // Kept residues are added by struct value. Their atom queues come
                                // from the new protein built by the steps above, not from the
                                // parsed input.
                                if (IsResidueMainComplete(rTemp))
                                {
                                    ChainTemp.residues.Enqueue(rTemp);
                                }
                            }
                            ProteinOut.chains.Enqueue(ChainTemp);
                        }
                        // Both selections are "all", so HETATM lines follow the ATOM lines in the
                        // same file.
                        OutputChains(ProteinOut, "all", "all", outpath);
                    }
                    break;

                //计算每条链的回转半径
                case "-getlradius":
                    foreach (Protein p in Proteins)
                    {
                        foreach (Chain ch in p.chains)
                        {
                            // Prints one radius per chain to the console. Nothing is written to
                            // the output directory.
                            Console.WriteLine(GetLradius(ch, "atom-atom"));
                        }
                    }
                    break;

                case "-getpdbseq":
                    foreach (Protein p in Proteins)
                    {
                        // Writes "<name>.fasta" from the residues present in the chains, not from
                        // SEQRES.
                        GetPdbSeq(p, outpath);
                    }
                    break;

                case "-trimnmr":
                    foreach (Protein p in Proteins)
                    {
                        // Keeps one trimmed chain per chain ID and all HETATM groups.
                        Protein ptemp = TrimNMR(p);
                        OutputChains(ptemp, "all", "all", outpath);
                    }
                    break;

                default: break;
            }

            sp.Stop();
            // Printed after every command that returns, including one that matched no case.
            Console.WriteLine("sucessful!");
        }
    }
}
