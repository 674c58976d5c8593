using SOLVEZA;
using Xunit;

namespace SOLVEZA.Tests
{
    /// <summary>
    /// AnalyzedTrendLine.DoFitTrendency (names System.Windows.Point), NewPileBodyLine, NewBearingLayer and
    /// CheckDefectLine (reach App.ParallelSeismicFile through IsUpPoint/IsDownPoint/PackChangedLine and
    /// myMessageBox through PrintMsg) cannot run on Linux, so the tests call the rules they rest on,
    /// TrendAlgorithm.TrendLineIntersection and DefectIntersection, with the arguments those callers pass:
    /// time on x, depth on y, pile body first.
    /// </summary>
    public class TrendFittingTests
    {
        private static TrendPointF P(double x, double y)
        {
            return new TrendPointF(x, y);
        }

        [Fact]
        public void Fitted_pile_body_and_bearing_layer_are_joined_where_they_cross()
        {
            TrendPointF at;
            Assert.Equal(3, TrendAlgorithm.TrendLineIntersection(P(100, 0), P(600, 8), P(300, 6), P(1000, 9), out at));
            Assert.Equal(539.0244, at.x, 4);
            Assert.Equal(7.0244, at.y, 4);
        }

        [Fact]
        public void Lines_that_stop_short_of_each_other_are_joined_where_their_extensions_cross()
        {
            TrendPointF at;
            Assert.Equal(4, TrendAlgorithm.TrendLineIntersection(P(100, 0), P(500, 6), P(700, 8), P(1000, 10), out at));
            Assert.Equal(580, at.x, 6);
            Assert.Equal(7.2, at.y, 6);
        }

        // DoFitTrendency refuses codes <= 1 and joins at the pile-body end on 2.
        [Theory]
        [InlineData(0, 0, 500, 5, 600, 6, 1000, 10, 2)]    // bearing layer continues the pile-body line
        [InlineData(100, 0, 600, 8, 100, 0, 600, 8, 1)]    // the same line twice
        [InlineData(0, 0, 500, 5, 100, 0, 600, 5, 0)]      // parallel, apart
        [InlineData(0, 0, 1000, 10, 300, 2, 700, 5, -2)]   // second depth range inside the first
        [InlineData(300, 2, 700, 5, 0, 0, 1000, 10, -3)]   // first depth range inside the second
        [InlineData(0, 0, 0, 0, 1, 1, 2, 2, -1)]           // a line of no length
        public void Lines_that_cannot_be_joined_are_told_apart(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4, int code)
        {
            TrendPointF at;
            Assert.Equal(code, TrendAlgorithm.TrendLineIntersection(P(x1, y1), P(x2, y2), P(x3, y3), P(x4, y4), out at));
        }

        [Fact]
        public void A_defect_line_right_of_the_pile_body_starts_where_its_line_meets_the_pile_body()
        {
            TrendPointF at;
            Assert.Equal(4, TrendAlgorithm.DefectIntersection(P(100, 0), P(600, 8), P(380, 4), P(480, 5), out at));
            Assert.Equal(300, at.x, 6);
            Assert.Equal(3.2, at.y, 6);
        }

        // CheckDefectLine refuses codes <= 0, moves the start on 2 and 4, keeps the line on 1 and 3.
        [Theory]
        [InlineData(350, 4, 420, 5, 4)]      // starts on the pile body, bends to later times
        [InlineData(225, 2, 350, 4, 3)]      // runs along the pile body
        [InlineData(300, 4, 350, 5, -1)]     // earlier than the pile body
        [InlineData(400, 4, 412.5, 5, -1)]   // ends on the pile body
        [InlineData(200, 0, 700, 8, 0)]      // parallel to the pile body
        public void Defect_lines_are_told_apart_against_the_pile_body(double x3, double y3, double x4, double y4, int code)
        {
            TrendPointF at;
            Assert.Equal(code, TrendAlgorithm.DefectIntersection(P(100, 0), P(600, 8), P(x3, y3), P(x4, y4), out at));
        }

        // NewBearingLayer passes the stored pile-body line's own points.
        [Fact]
        public void Joining_leaves_the_points_it_is_given_as_they_were()
        {
            TrendPointF pileEnd = P(600, 8), pileStart = P(100, 0);
            TrendPointF at;
            Assert.Equal(3, TrendAlgorithm.TrendLineIntersection(pileEnd, pileStart, P(300, 6), P(1000, 9), out at));
            Assert.Equal(539.0244, at.x, 4);
            Assert.Equal(600, pileEnd.x);
            Assert.Equal(8, pileEnd.y);
        }

        [Fact]
        public void A_point_in_line_with_a_segment_but_past_its_end_is_off_it_by_the_distance_to_that_end()
        {
            double dis;
            Assert.Equal(1, TrendAlgorithm.PointToLineDistance(P(4, 0), P(0, 0), P(2, 0), out dis));
            Assert.Equal(2, dis, 6);
            Assert.Equal(0, TrendAlgorithm.PointToLineDistance(P(1, 0), P(0, 0), P(2, 0), out dis));
            Assert.Equal(1, TrendAlgorithm.PointToLineDistance(P(1, 1), P(0, 0), P(2, 0), out dis));
            Assert.Equal(1, dis, 6);
        }
    }
}
