using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FaceShapeTests
{
    // Each branch of Tracker.GetFaceShape's rules. Points are 12 x,y,z triples; p6 is the origin,
    // p0 sits the vertical distance above it and p10 the horizontal distance beside p2.
    [Theory]
    [InlineData(3f, 1f, 0f, 0f, 0f, 0f, 0f, FaceShape.Square)]            // long face: 2V/3 > H
    [InlineData(1f, 1f, 1f, 0.1f, 0f, 0f, 0f, FaceShape.Square)]          // wide face, flat jaw
    [InlineData(1f, 1f, 1f, 1f, 0f, 0f, 0f, FaceShape.Round)]             // wide face, steep jaw
    [InlineData(1.2f, 1f, 1f, 0.1f, 0f, 0f, 0f, FaceShape.Base_Up_Triangle)] // flat jaw
    [InlineData(1.2f, 1f, 1f, 1f, 0.5f, 0f, 0f, FaceShape.Oval)]           // chin off the centre
    [InlineData(1.2f, 1f, 1f, 1f, 0.1f, 1f, 0f, FaceShape.Base_Up_Triangle)] // wide brow
    [InlineData(1.2f, 1f, 1f, 1f, 0.1f, 0f, 1f, FaceShape.Base_Down_Triangle)]
    public void GetFaceShapeFollowsItsRules(float vertical, float horizontal, float p4x, float p4y, float p5x, float p11x, float p10y, FaceShape expected)
    {
        var points = new float[36];
        points[0 * 3 + 1] = vertical;
        points[10 * 3 + 0] = horizontal;
        points[10 * 3 + 1] = p10y;
        points[4 * 3 + 0] = p4x;
        points[4 * 3 + 1] = p4y;
        points[5 * 3 + 0] = p5x;
        points[11 * 3 + 0] = p11x;

        Assert.Equal(expected, new Tracker().GetFaceShape(points));
    }
}
