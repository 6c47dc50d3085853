/*
 * Covers the support code: DataTracker's XML output, the transform and gizmo debugging helpers,
 * the on-screen log, the Point2DI and integer helpers, Utility's hierarchy calls, UnitySerialize's
 * binary round trip and PlatformSpecific's file calls. Most tests call static helpers directly and
 * compare exact results.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

/// <summary>The data tracker, the debugging helpers and the public helper calls.</summary>
public class VisualsToolsTests : VisualsBase
{
	[Fact]
	public void DataTracker_WritesStampsSubStampsAtomicEventsAndAttributes_AsXml()
	{
		// The tracker comes from Instance(), so earlier stamps may already sit under the root, and
		// the test reads only the last one.
		DataTracker.Stamp level = DataTracker.Instance().GetRoot().StartSubStamp("Level");
		level.SetAttribute("name", "L1");
		// Setting name twice keeps only the second value.
		level.SetAttribute("name", "L2");
		level.SetAttribute("moves", "3");
		level.AtomicEvent("Undo");
		level.StartSubStamp("Hint");
		StringWriter sw = new StringWriter();
		DataTracker.Instance().GetRoot().WriteOut(new System.Xml.XmlTextWriter(sw));
		XElement root = XElement.Parse(sw.ToString()), l = root.Elements("Stamp").Last();
		Assert.Equal("Root", (string)root.Attribute("Event"));
		// The three fixed attributes come first, and moves is listed before name even though name
		// was set first.
		Assert.Equal(new[] { "StartTime", "EndTime", "Event", "moves", "name" }, l.Attributes().Select(a => a.Name.LocalName));
		Assert.Equal("L2", (string)l.Attribute("name"));
		Assert.Equal(new[] { "Undo", "Hint" }, l.Elements().Select(s => (string)s.Attribute("Event")));
		// Only the atomic event is closed; an open stamp writes the default end time.
		Assert.True((string)l.Elements().Last().Attribute("EndTime") == "12:00:00" && (string)l.Elements().First().Attribute("EndTime") != "12:00:00");
	}

	[Fact]
	public void FindBrokenTransforms_PrintsTheNamesOfTransformsWithNaN()
	{
		Add<FindBrokenTransforms>(Go("Checker"));
		GameObject bad = Go("Bad");
		Run(1);
		// Both the checker and Bad are counted, and a sound transform's name is not logged.
		Assert.True(Logs.Contains("Found 2 Transforms") && !Logs.Contains("Bad"));
		bad.transform.localPosition = V(float.NaN, 0, 0);
		bad.transform.localScale = V(1, float.NaN, 1);
		Run(1);
		// A NaN in both position and scale logs Bad's name twice.
		Assert.Equal(2, Logs.Count(l => l == "Bad"));
	}

	[Fact]
	public void DrawGizmo_AndGridLogicGizmo_DrawTheirBoxesWhenTheEditorAsks()
	{
		Add<DrawGizmo>(Go("Spawn", null, 1, 2, 3)).boxSize = V(2, 2, 2);
		GridLogic g = Grid(10, 6, 1);
		g.m_Width = 8; g.m_Height = 4;
		Add<GridLogicGizmo>(g.gameObject);
		Run(1);
		// After a frame, the grid's GameObject is on layer 2.
		Assert.Equal(2, g.gameObject.layer);
		Engine.DrawGizmos(false);
		Assert.Equal(new[] { "Cube", "WireCube", "WireCube" }, Gizmos.Drawn.Select(i => i.kind));
		// Unselected, DrawGizmo draws a yellow cube at its position, and the next wire cube has
		// zero size.
		Assert.True(Gizmos.Drawn[0].color == Color.yellow && Gizmos.Drawn[0].center == V(1, 2, 3) && Gizmos.Drawn[1].size == Vector3.zero);
		Run(1);
		// Selected: the padded red cube, then the grid's box and its cells as filled cubes.
		Engine.DrawGizmos(true);
		Gizmos.Item[] d = Gizmos.Drawn.ToArray();
		// The selected red cube is 0.05 larger on every side: 2 becomes 2.1.
		Assert.True(d[1].color == Color.red && d[1].size == V(2.1f, 2.1f, 2.1f));
		Assert.True(d[4].center == V(0, 1, 0) && d[4].size == V(10, 6, 1) && d[5].center == V(4, 2, 0.5f) && d[5].size == V(8, 4, 1));
		Run(1);
		Engine.DrawGizmos(false);
		Assert.True(Gizmos.Drawn[1].size == V(10, 6, 1) && Gizmos.Drawn[2].size == V(8, 4, 1) && Gizmos.Drawn[2].color == Color.blue);
	}

	[Fact]
	public void ReporterGUI_DrawsTheLoggedLines_DuringOnGUI()
	{
		GameObject go = Go("Log");
		Add<Reporter>(go);
		Add<ReporterGUI>(go);
		Debug.Log("hello");
		Debug.LogWarning("careful");
		Run(1);
		// Warnings carry a "Warning: " prefix, and each line is a 20-pixel row across the
		// 1280-wide screen.
		Assert.Equal(new[] { "hello", "Warning: careful" }, GUI.Drawn.Select(i => i.text));
		Assert.Equal(new Rect(0, 20, 1280, 20), GUI.Drawn[1].position);
	}

	[Fact]
	public void Point2DI_AndIntHelpers_RoundOrderNormalizeSaveAndRotate()
	{
		Point2DI p = new Point2DI(2.5f, 3.5f), q = new Point2DI(V(-1.6f, 0.4f, 9));
		// Halves round to the even integer, so 2.5 gives 2 and 3.5 gives 4. A Vector3 converts by
		// its x and y, and z 9 is dropped.
		Assert.Equal("2 4 -2 0", p + " " + q);
		Point2DI[] l = { new Point2DI(1, 1), new Point2DI(0, 2), new Point2DI(0, 1) };
		System.Array.Sort(l);
		// Sorting orders by y first and then by x.
		Assert.Equal("0 1,1 1,0 2", string.Join(",", l.Select(x => x.ToString())));
		Assert.True(new Point2DI(5, 0) < new Point2DI(0, 1) && new Point2DI(1, 1) > new Point2DI(0, 1));
		// Normalize keeps only the sign of each part, so (3, -5) becomes (1, -1).
		Assert.Equal("0 -1 1 0", new Point2DI(3, -5).Normalize() + " " + new Point2DI(2, 2).Normalize());
		// Only side neighbours count: (2, 3) touches (2, 4), but the diagonal (3, 3) does not.
		Assert.True(p.Neighbors(new Point2DI(2, 3)) && !p.Neighbors(new Point2DI(3, 3)));
		// The sum works out to (1.2, 6.0), and it prints as "1 6".
		Assert.Equal("1 6", (V(1.2f, 0.6f, 0) + p - new Point2DI(2, -1) + V(0, 0.4f, 0)).ToString());
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		p.Save(ref w);
		ms.Position = 0;
		BinaryReader r = new BinaryReader(ms);
		q.Load(ref r);
		Assert.True(q.Equals(p));
		Assert.True(0x8000000000000001UL.RotateLeft(1) == 3 && 0x8000000000000001UL.RotateRight(1) == 0xC000000000000000UL && 5UL.RotateLeft(0) == 5);
		// GetUInt64 reads eight bytes from offset 1 with the first byte lowest.
		Assert.Equal(0x0807060504030201UL, new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 }.GetUInt64(1));
	}

	[Fact]
	public void Utility_ReparentsKeepingLocalPose_FindsThroughTheTree_AndSetsAnimatorsBelow()
	{
		GameObject root = Go("Root", null, 5), a = Go("A", root.transform), b = Go("B", a.transform), c = Go("C", root.transform), n = Go("N", null, 1, 2, 3);
		n.transform.localScale = Vector3.one * 2;
		Utility.ReparentNoFuck(n.transform, a.transform);
		// The reparented object keeps its local values, so under A at (5, 0, 0) it ends up at
		// world (6, 2, 3).
		Assert.True(n.transform.localPosition == V(1, 2, 3) && n.transform.position == V(6, 2, 3) && n.transform.localScale == Vector3.one * 2);
		// RecurseFind searches only below the given transform and never matches it.
		Assert.True(Utility.RecurseFind("B", root.transform) == b.transform && Utility.RecurseFind("Root", root.transform) == null);
		Animator ab = Add<Animator>(b), ac = Add<Animator>(c);
		Assert.True(Utility.FindChildWithScript<Animator>(root.transform) == ab && Utility.FindParentWithScript<Animator>(Go("D", b.transform).transform) == b.transform);
		Utility.RecurseTrigger("killed", root.transform);
		Utility.RecurseApplyBool(true, "sleeping", a.transform);
		// The trigger reaches every Animator under the root. The bool reaches only those under A,
		// so C stays false.
		Assert.True(ab.GetBool("killed") && ac.GetBool("killed") && ab.GetBool("sleeping") && !ac.GetBool("sleeping") && !ab.logWarnings);
		Assert.True(V(-1.5f, 2.5f).Floor() == V(-2, 2) && V(-1.5f, 2.6f).Round() == V(-2, 3) && V(-1.5f, 2).Abs() == V(1.5f, 2));
	}

	[Fact]
	public void UnitySerialize_SavesVectorsColoursAndTransforms_ThatLoadBack()
	{
		Transform t = Go("T", null, 1, 2, 3).transform;
		t.localRotation = Quaternion.Euler(10, 20, 30);
		t.localScale = V(4, 5, 6);
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		UnitySerialize.Save(ref w, new Color(0.1f, 0.2f, 0.3f, 0.4f));
		UnitySerialize.Save(ref w, t);
		// The expected 56 bytes are 14 four-byte values: a colour's 4, then a transform's position
		// 3, rotation 4 and scale 3.
		Assert.Equal(4 * (4 + 3 + 4 + 3), ms.Length);
		ms.Position = 0;
		BinaryReader r = new BinaryReader(ms);
		Vector3 p = Vector3.zero, s = p;
		Color c = Color.white;
		Quaternion q = Quaternion.identity;
		UnitySerialize.Load(ref r, ref c);
		UnitySerialize.Load(ref r, ref p);
		UnitySerialize.Load(ref r, ref q);
		UnitySerialize.Load(ref r, ref s);
		Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 0.4f), c);
		Assert.True(p.Equals(t.localPosition) && q.Equals(t.localRotation) && s.Equals(t.localScale));
	}

	[Fact]
	public void PlatformSpecific_CreatesMissingFolders_MovesListsAndReadsFiles()
	{
		string dir = PlatformSpecific.File.GetPersistentDataPath(), path = Path.Combine(dir, "a", "b", "x.bin"), moved = Path.Combine(dir, "a", "y.bin");
		Assert.Equal(Application.persistentDataPath, dir);
		// Create is given a path whose folders a and b do not exist yet, and must make them.
		using (Stream st = PlatformSpecific.File.Create(path)) st.WriteByte(7);
		PlatformSpecific.File.Move(path, moved);
		Assert.True(!PlatformSpecific.File.Exists(path) && PlatformSpecific.File.ReadAllBytes(moved).SequenceEqual(new byte[] { 7 }));
		Assert.Equal(new[] { moved }, PlatformSpecific.File.GetFilesInFolder(Path.Combine(dir, "a")));
		// Listing folder a returns its files and subfolders separately: the moved file and folder
		// b.
		Assert.Equal(new[] { Path.GetDirectoryName(path) }, PlatformSpecific.File.GetFoldersInFolder(Path.Combine(dir, "a")));
		Assert.Equal(typeof(Snake).GUID, PlatformSpecific.Type.GetGUID(typeof(Snake)));
	}
}
