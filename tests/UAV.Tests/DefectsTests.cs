/*
 * Tests four units: trimming of point lists, resizing of a wrapping byte buffer, the area order
 * the elevation layer computes, and compiling and running a formula given as source text. Each
 * test builds its input inline and checks exact expected values.
 */
using System.Collections.Generic;
using GMap.NET;
using UAV.Comms;
using Xunit;

namespace UAV.Tests
{
    public class DefectsTests
    {
        [Fact]
        public void TrimPointsKeepsZigZagCornersAndDropsStraightRuns()
        {
            // Latitude alternates between 0 and 0.01 as longitude steps by 0.01, so every inner
            // point is a turn and nothing may be dropped.
            var zigzag = new List<PointLatLng>();
            for (int i = 0; i < 6; i++)
                zigzag.Add(new PointLatLng(i % 2 == 0 ? 0 : 0.01, i * 0.01));
            // A copy is passed, so zigzag stays the expected value whatever TrimPoints does to its
            // argument.
            Assert.Equal(zigzag, TrimPointsHelper.TrimPoints(new List<PointLatLng>(zigzag)));

            var line = new List<PointLatLng>();
            for (int i = 0; i < 5; i++)
                line.Add(new PointLatLng(0, i * 0.01));
            Assert.Equal(new[] { line[0], line[4] }, TrimPointsHelper.TrimPoints(line));
        }

        [Fact]
        public void LoopBufferResizeKeepsWrappedData()
        {
            var b = new LoopBuffer(8);
            // After six bytes are written and four read, 5 and 6 sit in slots 4 and 5. The next
            // four bytes fill slots 6, 7, 0 and 1, so the data wraps before the resize.
            b.Write(new byte[] { 1, 2, 3, 4, 5, 6 }, 0, 6);
            b.Read(new byte[4], 0, 4);
            b.Write(new byte[] { 7, 8, 9, 10 }, 0, 4);
            b.Resize(16);
            b.Write(new byte[] { 11, 12 }, 0, 2);
            var all = new byte[8];
            // The read asks for 16 bytes but only 8 are held, so it returns 8: wrapped data in
            // order, then 11 and 12.
            Assert.Equal(8, b.Read(all, 0, 16));
            Assert.Equal(new byte[] { 5, 6, 7, 8, 9, 10, 11, 12 }, all);
        }

        [Fact]
        public void ElevationLayerRouteKeepsItsInputAreas()
        {
            var layer = new ElevationLayerWaypointInfo();
            layer.OriginAreas.Add(new ElevationAreaWaypointInfo());
            // Run twice: the second run must neither drop the input area nor add another to
            // FinalAreas.
            layer.CalBestRoute();
            layer.CalBestRoute();
            Assert.Single(layer.OriginAreas);
            Assert.Single(layer.FinalAreas);

            // each area joins the chain at its current ends: 3 before 1, then 0 before 3
            layer.OriginAreas.Clear();
            foreach (var (start, last) in new[] { (20, 15), (12, 0), (6, 12), (3, 13) })
                layer.OriginAreas.Add(new ElevationAreaWaypointInfo { StartPoint = new PointLatLng(0, start * 0.001), LastPoint = new PointLatLng(0, last * 0.001) });
            layer.CalBestRoute();
            // IndexOf maps each final area back to its input position, so this checks the order
            // and that FinalAreas holds the same objects.
            Assert.Equal(new[] { 0, 3, 1, 2 }, layer.FinalAreas.ConvertAll(a => layer.OriginAreas.IndexOf(a)));
        }

        [Fact]
        public void CustomFormulaCompilesAndEvaluates()
        {
            // Sqrt has no Math prefix, so the source compiles only if CodeGen puts it in scope; 4
            // + 1 comes back as the text "5".
            Assert.Equal("5", CodeGen.runCode("public object Calculate() { return Sqrt(16) + Math.Abs(-1); }"));
        }
    }
}
