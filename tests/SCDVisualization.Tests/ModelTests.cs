/*
 * Checks CSCDModel against the test model file: opening, building the tree, saving, pruning,
 * adding, editing, removing and the simulation calls. The simulation calls fail until
 * GenerateMatrix, or UpdateGrid, has run. Column and CutYields read the first crude column, CDU1,
 * and its cut yields in the order NAPHTHA, KERO, DIESEL, RESID. Most model methods return 0 on
 * success and a CSCDModelErrors value otherwise.
 */
using System.Collections;
using System.IO;
using System.Windows.Forms;
using SCDVisualization.SCDModel;
using TER_scd;
using Xunit;

namespace SCDVisualization.Tests
{
	public class ModelTests
	{
		private static CCrudeColumn Column(CSCDModel model)
		{
			return (CCrudeColumn)model.ScdComponent.CrudeColumns[0];
		}

		private static double[] CutYields(CSCDModel model)
		{
			ArrayList cuts = Column(model).ProductCuts;
			double[] yields = new double[cuts.Count];
			for (int i = 0; i < yields.Length; i++)
			{
				// Yields are rounded to 4 places so that sums such as 17 + 20.8 compare exactly
				// with the literals.
				yields[i] = System.Math.Round(((CProductCut)cuts[i]).YieldValue, 4);
			}
			return yields;
		}

		[Fact]
		public void OpenBuildsTreeBranchesWithCounts()
		{
			CSCDModel model = TestFiles.OpenModel();
			CSCDTreeView tree = new CSCDTreeView();
			tree.InitializeTree(model, new ListView());

			TreeNode root = tree.Nodes[0];
			Assert.Equal("crude", root.Text);
			// Branches that hold a list show its item count in parentheses; Options and the last
			// two branches show no count.
			string[] branches = { "Options", "Properties (2)", "MicroCut Slates (1)", "Assays (Crude Types) (2)", "Feeds (Charges) (1)",
				"Blenders (Mixers) (1)", "Columns (1)", "Splitters (1)", "Named Variable Sets (3)", "Reconciliation Test Data Pts", "Tower Parameter Sets" };
			for (int i = 0; i < branches.Length; i++)
			{
				Assert.Equal(branches[i], root.Nodes[i].Text);
			}
			Assert.Equal("Output Sets (2)", root.Nodes[8].Nodes[1].Text);
			TreeNode column = root.Nodes[6].Nodes[0];
			Assert.Equal("CDU1", column.Text);
			Assert.Equal(new object[] { "Feeds", 2, "Pure Products", 2, "Product Cuts", 4 },
				new object[] { column.Nodes[0].Text, column.Nodes[0].Nodes.Count, column.Nodes[1].Text, column.Nodes[1].Nodes.Count, column.Nodes[2].Text, column.Nodes[2].Nodes.Count });
			// The node's Tag is the model's own list, not a copy of it.
			Assert.Same(Column(model).ProductCuts, column.Nodes[2].Tag);
			TreeNode slate = root.Nodes[2].Nodes[0];
			Assert.Equal(8, slate.Nodes[0].Nodes.Count);
			Assert.Equal(new object[] { "CHG1", "Product Streams" }, new object[] { root.Nodes[7].Nodes[0].Nodes[0].Text, root.Nodes[7].Nodes[0].Nodes[1].Text });

			// A file name without an extension, shorter than one, is the root's label as it is.
			string abc = Path.Combine(Path.GetDirectoryName(model.FileName), "abc");
			File.Copy(model.FileName, abc);
			Assert.Equal(0, model.OpenFile(abc));
			tree.InitializeTree(model, new ListView());
			Assert.Equal("abc", tree.Nodes[0].Text);
		}

		[Fact]
		public void OpenRefusesMissingOrForeignFile()
		{
			CSCDModel model = new CSCDModel();
			string missing = Path.Combine(Path.GetTempPath(), "no-such-file.scd");
			// A failed open still records the requested path in FileName but leaves IsFileOpen
			// false.
			Assert.Equal((int)CSCDModelErrors.SCD_File_Open_Error, model.OpenFile(missing));
			Assert.Equal(missing, model.FileName);
			Assert.False(model.IsFileOpen);

			string foreign = Path.ChangeExtension(TestFiles.CopyModelFile(), ".txt");
			File.WriteAllText(foreign, "<settings/>");
			// Well-formed XML whose root is not SCDModel is refused with the same error as a
			// missing file.
			Assert.Equal((int)CSCDModelErrors.SCD_File_Open_Error, model.OpenFile(foreign));
		}

		[Fact]
		public void SaveAsAndReopenKeepsChanges()
		{
			CSCDModel model = TestFiles.OpenModel();
			((CCrudeFeed)Column(model).Feeds[0]).FeedFlow = 75;
			string copy = Path.Combine(Path.GetDirectoryName(model.FileName), "copy.scd");
			// SaveAsFile makes the new path the current file, so FileName and ScdFile both change.
			Assert.Equal(0, model.SaveAsFile(copy));
			Assert.Equal(new string[] { copy, "copy.scd" }, new string[] { model.FileName, model.ScdFile });

			CSCDModel reopened = new CSCDModel();
			Assert.Equal(0, reopened.OpenFile(copy));
			Assert.Equal(75, ((CCrudeFeed)Column(reopened).Feeds[0]).FeedFlow);
			Assert.Equal(8, ((CMCSlate)reopened.ScdComponent.MicroCutSlates[0]).MicroCuts.Count);
			// The third microcut property of the first assay keeps its eight values through the
			// save and reload.
			Assert.Equal(new double[] { 0, 0, 0.01, 0.1, 0.8, 1.5, 2.5, 3.5 },
				((CMicroCutProperty)((CAssay)reopened.ScdComponent.Assays[0]).MicroCutProperties[2]).Values);
		}

		[Fact]
		public void SavePrunedLeavesExcludedObjectsOut()
		{
			CSCDModel model = TestFiles.OpenModel();
			CSCDBase brent = (CSCDBase)model.ScdComponent.Assays[1];
			// Exclude and setting the exclude config state both mark an object, here the BRENT
			// assay and the RESID cut.
			Assert.Equal(0, model.Exclude(brent));
			Assert.Equal(0, model.SetSCDObjectConfigState((CSCDBase)Column(model).ProductCuts[3], null, (int)TER_SCD_CONFIG_STATE.SCD_CONFIG_STATE_EXCLUDE));
			string pruned = Path.Combine(Path.GetDirectoryName(model.FileName), "pruned.scd");
			Assert.Equal(0, model.SavePrunedFile(pruned));

			CSCDModel reopened = new CSCDModel();
			reopened.OpenFile(pruned);
			// The pruned file lacks the excluded objects, while the model in memory still has 2
			// assays and 4 cuts.
			Assert.Equal(new string[] { "ARAB" }, reopened.GetCrudeTypes());
			Assert.Equal(3, Column(reopened).ProductCuts.Count);
			Assert.Equal(2, model.ScdComponent.Assays.Count);
			Assert.Equal(4, Column(model).ProductCuts.Count);
		}

		[Fact]
		public void AddPutsObjectsInTheirListsAndRefusesBadNames()
		{
			CSCDModel model = TestFiles.OpenModel();
			CProperty api = new CProperty();
			api.Name = "API";
			// A null parent puts the object in the component's own list for its class.
			Assert.Equal(0, model.Add(api, null));
			Assert.True(model.ScdComponent.Properties.Contains(api));

			CProperty taken = new CProperty();
			taken.Name = "SUL";
			// SUL already exists, and a new CBlender has no name, so both adds are refused.
			Assert.Equal((int)CSCDModelErrors.SCD_Invalid_Name, model.Add(taken, null));
			Assert.Equal((int)CSCDModelErrors.SCD_Invalid_Name, model.Add(new CBlender(), null));

			CMCSlate slate = new CMCSlate();
			slate.Name = "NEW";
			Assert.Equal(0, model.Add(slate, null));
			// With one slate already in the file, the new slate gets ID 2.
			Assert.Equal(2, slate.McSlateID);

			CMicroCut microCut = new CMicroCut();
			microCut.Name = "MC700";
			microCut.MCSlate = "NONE";
			// A microcut must name an existing slate; it is then stored in that slate's MicroCuts,
			// not in a component list.
			Assert.Equal((int)CSCDModelErrors.SCD_MCSlate_Not_Found, model.Add(microCut, null));
			microCut.MCSlate = "STD";
			Assert.Equal(0, model.Add(microCut, null));
			Assert.True(((CMCSlate)model.ScdComponent.MicroCutSlates[0]).MicroCuts.Contains(microCut));

			CBlender blender = (CBlender)model.ScdComponent.Blenders[0];
			CFeed feed = new CFeed();
			feed.Name = "BRENT1";
			// Given a blender as parent, the feed joins the blender's Feeds (1 to 2), and the
			// component's Feeds keeps its single item.
			Assert.Equal(0, model.Add(feed, blender));
			Assert.Equal(2, blender.Feeds.Count);
			Assert.Single(model.ScdComponent.Feeds);
		}

		[Fact]
		public void EditRemoveAndExcludeChangeTheModelAndStaleTheMatrix()
		{
			CSCDModel model = TestFiles.OpenModel();
			CChargeFeed feed = (CChargeFeed)model.ScdComponent.Feeds[0];
			feed.FeedLowerBound = 150;
			// Edit checks the edited values: a lower bound of 150 is refused and 10 is accepted.
			Assert.Equal((int)CSCDModelErrors.SCD_Invalid_Value, model.Edit(feed, null));
			feed.FeedLowerBound = 10;
			Assert.Equal(0, model.Edit(feed, null));

			Assert.Equal(0, model.GenerateMatrix());
			CSCDBase kero = (CSCDBase)Column(model).ProductCuts[1];
			// Removing a cut after GenerateMatrix leaves the matrix stale, so SaveXLP fails until
			// the matrix is generated again.
			Assert.Equal(0, model.Remove(kero));
			Assert.False(Column(model).ProductCuts.Contains(kero));
			string xlp = Path.ChangeExtension(model.FileName, ".xlp");
			Assert.Equal((int)CSCDModelErrors.SCD_Generate_Matrix_Error, model.SaveXLP(xlp));
			Assert.Equal((int)CSCDModelErrors.SCD_Object_Not_Found, model.Remove(kero));

			Assert.Equal(0, model.GenerateMatrix());
			Assert.Equal(0, model.SaveXLP(xlp));
			// Once KERO is gone, the regenerated matrix puts MC200 in DIESEL.
			Assert.Contains("MC200\t200\t20.8\tDIESEL", File.ReadAllText(xlp));
		}

		[Fact]
		public void SolveAssignsMicrocutsToCutsByEndPoint()
		{
			CSCDModel model = TestFiles.OpenModel();
			// Solve before any matrix exists fails; UpdateGrid succeeds and fills the yields.
			Assert.Equal((int)CSCDModelErrors.SCD_Generate_Matrix_Error, model.Solve("CDU1"));
			Assert.Equal(0, model.UpdateGrid(model.ScdComponent.CrudeColumns));
			// Together with overhead 3.8 (seen in the window tests), the cuts sum to 100: 17 +
			// 20.8 + 20 + 38.4 + 3.8.
			Assert.Equal(new double[] { 17, 20.8, 20, 38.4 }, CutYields(model));
			Assert.Equal(1.4, ((CPureProduct)Column(model).PureProducts[0]).YieldValue, 6);

			Assert.Equal(0, model.UpdateProductECPOFFSETValue("NAPHTHA", 60));
			// Offsetting NAPHTHA's end point by 60 pulls in all of KERO: 17 + 20.8 = 37.8, and
			// KERO drops to 0.
			Assert.Equal(new double[] { 37.8, 0, 20, 38.4 }, CutYields(model));
			Assert.Equal(0, model.UpdateProductECPValue("RESID", 450));
			Assert.Equal(new double[] { 37.8, 0, 20, 38.4 }, CutYields(model));
			// GAS is not a product cut of the model.
			Assert.Equal((int)CSCDModelErrors.SCD_Object_Not_Found, model.UpdateProductSITOPValue("GAS", 1));

			Assert.Equal(0, model.UpdateFeedValue("CDU1", "BRENT", 0));
			// With BRENT's flow at 0, only the other crude feeds CDU1, and the yields become 35,
			// 0, 20, 42.
			Assert.Equal(new double[] { 35, 0, 20, 42 }, CutYields(model));
		}

		[Fact]
		public void EOSolveMovesEndPointsToHeaviestMicrocutWithinLimits()
		{
			CSCDModel model = TestFiles.OpenModel();
			model.GenerateMatrix();
			Assert.Equal(0, model.EOSolve("CDU1"));
			double[] ecp = new double[4];
			for (int i = 0; i < 4; i++)
			{
				ecp[i] = ((CProductCut)Column(model).ProductCuts[i]).EcpValue;
			}
			// End points move to 100, 200, 300 and 600, yet every yield stays as before, so no
			// microcut changes cut.
			Assert.Equal(new double[] { 100, 200, 300, 600 }, ecp);
			Assert.Equal(new double[] { 17, 20.8, 20, 38.4 }, CutYields(model));
		}

		[Fact]
		public void ResetRestoresTheResetPointThatSyncMoves()
		{
			CSCDModel model = TestFiles.OpenModel();
			Assert.Equal((int)CSCDModelErrors.SCD_Generate_Matrix_Error, model.SyncSimulationToModel());
			model.GenerateMatrix();
			CProductCut diesel = (CProductCut)Column(model).ProductCuts[2];

			model.UpdateProductECPValue("DIESEL", 420);
			model.UpdateProductSIBOTValue("DIESEL", 1);
			Assert.Equal(0, model.ResetValues("CDU1"));
			// Reset brings DIESEL back from ECP 420 and SIBOT 1 to its file values 380 and 400,
			// with yield 20.
			Assert.Equal(new double[] { 380, 400 }, new double[] { diesel.EcpValue, diesel.SibotValue });
			Assert.Equal(20, diesel.YieldValue, 6);

			model.UpdateProductECPValue("DIESEL", 420);
			// Sync makes the current 420 the new reset point, so the reset below returns to 420
			// and yield 36.2 instead of 300.
			Assert.Equal(0, model.SyncSimulationToModel());
			model.UpdateProductECPValue("DIESEL", 300);
			model.ResetValues("CDU1");
			Assert.Equal(420, diesel.EcpValue);
			Assert.Equal(36.2, diesel.YieldValue, 6);
		}

		[Fact]
		public void ProcessPropertyAveragesByVolumeOrWeight()
		{
			CSCDModel model = TestFiles.OpenModel();
			model.GenerateMatrix();
			// The requested properties are written into each cut's PropertyValues, keyed by
			// property name.
			Assert.Equal(0, model.ProcessProperty(new ArrayList(new string[] { "SUL", "ARO" }), model.ScdComponent.CrudeColumns));
			Hashtable naphtha = ((CProductCut)Column(model).ProductCuts[0]).PropertyValues;
			// ARAB at 60 (yield 15, SPG 0.70, SUL 0.01, ARO 10) and BRENT at 40 (yield 20, SPG 0.69, SUL 0.005, ARO 8)
			Assert.Equal((630 * 0.01 + 552 * 0.005) / 1182, (double)((ISimulationData)naphtha["SUL"]).DataValue, 9);
			// Volumes are 60 × 15 = 900 and 40 × 20 = 800, 1700 in all; weights are 900 × 0.70 =
			// 630 and 800 × 0.69 = 552, 1182 in all. So SUL is averaged by weight, while ARO and
			// SPG are averaged by volume.
			Assert.Equal((900 * 10 + 800 * 8) / 1700.0, (double)((ISimulationData)naphtha["ARO"]).DataValue, 9);
			Assert.Equal((900 * 0.70 + 800 * 0.69) / 1700, ((CProductCut)Column(model).ProductCuts[0]).SpgValue, 9);
		}

		[Fact]
		public void ChartDataGivesMidBoilingPointsAndValues()
		{
			CSCDModel model = TestFiles.OpenModel();
			model.GenerateMatrix();
			double[,] charge = model.GetChargeStreamChartData(Column(model));
			// There is one row per microcut of the slate, and the first has a boiling point of -42
			// and a yield of 1.4.
			Assert.Equal(8, charge.GetLength(0));
			Assert.Equal(new double[] { -42, 1.4 }, new double[] { charge[0, 0], System.Math.Round(charge[0, 1], 6) });

			double[,] resid = model.GetProductCutChartData(Column(model), (CProductCut)Column(model).ProductCuts[3]);
			// RESID's chart rows run through its microcuts at 400, 500 and 600.
			Assert.Equal(new double[] { 400, 500, 600 }, new double[] { resid[0, 0], resid[1, 0], resid[2, 0] });
			Assert.Equal(9.2, resid[2, 1], 6);

			double[,] sulfur = model.GetMicroCutChartData("ARAB", "SUL");
			Assert.Equal(new double[] { 600, 3.5 }, new double[] { sulfur[7, 0], sulfur[7, 1] });
			// An unknown crude gives an empty array rather than null.
			Assert.Equal(0, model.GetMicroCutChartData("NONE", "SUL").GetLength(0));
		}

		[Fact]
		public void SaveMicrocutFileWritesChargeBesideTheModel()
		{
			CSCDModel model = TestFiles.OpenModel();
			Assert.Equal(0, model.SaveMicrocutFile(new string[] { "CDU1" }));
			// The .mcf file sits beside the model; a COLUMN line is followed by tab-separated
			// name, boiling point and yield rows.
			string[] lines = File.ReadAllLines(Path.ChangeExtension(model.FileName, ".mcf"));
			Assert.Equal(new string[] { "COLUMN CDU1", "C3\t-42\t1.4" }, new string[] { lines[0], lines[1] });
			Assert.Equal((int)CSCDModelErrors.SCD_Object_Not_Found, model.SaveMicrocutFile(new string[] { "CDU9" }));
		}
	}
}
