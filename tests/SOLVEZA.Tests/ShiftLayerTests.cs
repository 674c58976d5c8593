using System.Linq;
using SOLVEZA;
using Xunit;

namespace SOLVEZA.Tests
{
    /// <summary>
    /// The shift layers through ShiftLayerCollection, called as ParallelSeismicFile calls it. ParallelSeismicFile
    /// itself cannot be made here (its constructor reaches AnalyzedParameters.SetDefault, which reads
    /// App.CurMaxStretchGrear), so CalculateShiftLayer, InsertOneNodes and DelCurrentDeepNodes cannot run: the
    /// layers are added as CalculateShiftLayer adds them for points at 0, 0.5, 1, 1.25 and 1.5 m.
    /// </summary>
    public class ShiftLayerTests
    {
        private static readonly float[] Depths = { 0f, 0.5f, 1f, 1.25f, 1.5f };

        private static ShiftLayerCollection Layers()
        {
            ShiftLayerCollection layers = new ShiftLayerCollection();
            layers.Add(new CShiftLayer { fStartDepth = 0f, fEndDepth = 1f, fShift = 0.5f });
            layers.Add(new CShiftLayer { fStartDepth = 1f, fEndDepth = 1.5f, fShift = 0.25f });
            return layers;
        }

        [Fact]
        public void Each_depth_finds_its_trace_and_a_depth_between_points_snaps_to_one()
        {
            ShiftLayerCollection layers = Layers();

            AssertInStep(layers, Depths);
            // ParallelSeismicFile.ConvertDepth floors to the point above; ConvertToValidDepth rounds to the nearer.
            Assert.Equal(3, layers.ConvertFloorDepth(1.4f, out float floor, out float step));
            Assert.Equal((1.25f, 0.25f), (floor, step));
            Assert.Equal(1.5f, layers.ConvertRoundDepth(1.4f));
            Assert.Equal(0.25f, layers.getCurDepthShift(1.4f));
        }

        [Theory]
        [InlineData(0.5f, false, 0.25f)]   // below a point inside the 0.5 m layer
        [InlineData(1.25f, true, 0.125f)]  // above a point inside the 0.25 m layer
        [InlineData(1.5f, false, 0.5f)]    // below the last point
        [InlineData(0f, false, 0.25f)]     // below the first point
        public void Inserting_and_deleting_a_node_keeps_the_layers_in_step_with_the_depths(float selDepth, bool front, float step)
        {
            ShiftLayerCollection layers = Layers();
            float newDepth = front ? selDepth - step : selDepth + step;

            Assert.True(layers.AdjustAfterInsertNode(selDepth, step, front));
            AssertInStep(layers, Depths.Append(newDepth).OrderBy(d => d).ToArray());

            Assert.True(layers.AdjustAfterDeleteNode(newDepth));
            Assert.Equal(new[] { "0-1@0.5", "1-1.5@0.25" }, layers.Select(l => $"{l.fStartDepth}-{l.fEndDepth}@{l.fShift}"));
        }

        /// <summary>The layers are valid and every depth maps back to its trace index, as SectionDataCollection.FindIndex needs.</summary>
        private static void AssertInStep(ShiftLayerCollection layers, float[] depths)
        {
            Assert.True(layers.ValidityCheck());
            Assert.Equal(Enumerable.Range(0, depths.Length), depths.Select(layers.getDepthPosition));
        }
    }
}
