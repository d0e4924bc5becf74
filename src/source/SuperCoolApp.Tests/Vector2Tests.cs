/*
 * Checks Vector2's operators and helpers against values worked by hand from a = (3,4), a 3-4-5
 * vector, and b = (1,-2).
 */
using Xunit;

namespace SuperCoolApp.Tests
{
    public class Vector2Tests
    {
        [Fact]
        public void OperatorsAndHelpersComputeTheExpectedVectors()
        {
            Vector2 a = new Vector2(3, 4);
            Vector2 b = new Vector2(1, -2);

            Assert.Equal(new Vector2(4, 2), a + b);
            Assert.Equal(new Vector2(2, 6), a - b);
            Assert.Equal(new Vector2(6, 8), a * 2);
            Assert.Equal(new Vector2(6, 8), 2 * a);
            Assert.Equal(new Vector2(1.5f, 2), a / 2);
            Assert.Equal(5, a.Length);
            Assert.Equal(25, a.LengthSquared);
            Assert.Equal(new Vector2(0.6f, 0.8f), Vector2.Normalize(a));
            // Cross product of a and b: 3 * -2 - 4 * 1 = -10.
            Assert.Equal(-10, Vector2.CrossProduct(a, b));
            Assert.Equal(new Vector2(2, 1), Vector2.Lerp(a, b, 0.5f));

            // The instance Normalize changes a in place and gives the same result as the static
            // one.
            a.Normalize();
            Assert.Equal(new Vector2(0.6f, 0.8f), a);
        }
    }
}
