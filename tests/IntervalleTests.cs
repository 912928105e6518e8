/*
 * Pins down Intervalle's bound ordering, containment, overlap, arithmetic and comparisons using
 * the interval [2;5].
 */
using Xunit;

public class IntervalleTests
{
    [Fact]
    public void Job20_IntervalsOrderTheirBoundsAndCompare()
    {
        Intervalle i = new Intervalle(5, 2);
        Assert.Equal(2, i.Min);
        Assert.Equal(5, i.Max);
        Assert.Equal(3, i.Size);
        Assert.Equal("[2;5]", i.ToString());

        Assert.True(i.inside(2) && i.inside(5) && !i.inside(5.01f));
        Assert.True(i.inside(new Intervalle(2, 5)) && !i.inside(new Intervalle(1, 3)));

        Assert.True(i.Intersect(new Intervalle(4, 8)) && new Intervalle(4, 8).Intersect(i));
        Assert.True(i.Intersect(new Intervalle(3, 4)) && new Intervalle(0, 9).Intersect(i));
        Assert.False(i.Intersect(new Intervalle(5, 8)));
        // Intersect needs an overlap of positive length. Touching at 5 does not count, and neither
        // does the identical [2;5].
        Assert.False(i.Intersect(new Intervalle(2, 5)));

        Assert.True(i + 1 == new Intervalle(3, 6));
        Assert.True(i - 1 == new Intervalle(1, 4));
        Assert.True(i + new Intervalle(1, 2) == new Intervalle(3, 7));
        // Adding an interval adds bounds pairwise, so [2+1; 5+2] gives [3;7]. Subtracting takes
        // the other's max from the min and its min from the max, so [2-2; 5-1] gives [0;4].
        Assert.True(i - new Intervalle(1, 2) == new Intervalle(0, 4));
        Assert.True(i != new Intervalle(2, 6));

        // < and >= compare the max, while > and <= compare the min. So 5 < 6 holds but 5 < 5 does
        // not, and 2 <= 2 holds but 2 <= 1 does not.
        Assert.True(i < 6 && !(i < 5));
        Assert.True(i > 1 && !(i > 2));
        Assert.True(i <= 2 && !(i <= 1));
        Assert.True(i >= 5 && !(i >= 6));
        Assert.True(i < new Intervalle(6, 7) && !(i < new Intervalle(5, 7)));
        Assert.True(i > new Intervalle(0, 1) && !(i > new Intervalle(0, 2)));
    }
}
