/*
 * Checks that opening the planner loads a price and a separate colour price per article code, that
 * unknown codes price at 0, and that no errors are logged.
 */
using UnityEngine;
using Xunit;

public class CatalogTests
{
    [Fact]
    public void PriceManagerReadsTheShippedCatalogueAtStart()
    {
        Planner.Open();

        Assert.Equal(249.90f, PriceManager.Instance.GetPrice("COL600"));
        Assert.Equal(289.90f, PriceManager.Instance.GetColorPrice("COL600"));
        Assert.Equal(0, PriceManager.Instance.GetPrice("UNKNOWN"));
        Assert.Equal(0, PriceManager.Instance.GetColorPrice("UNKNOWN"));
        Assert.Empty(Engine.Errors);
    }
}
