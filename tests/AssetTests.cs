using UnityEngine;
using Xunit;

public class AssetTests
{
    // A1: the data assets build and hold their defaults; RampAsset is offered by the Create menu.
    [Fact]
    public void A1_the_data_assets_hold_their_defaults()
    {
        RampAsset ramp = ScriptableObject.CreateInstance<RampAsset>();
        Assert.Equal((false, 16, true), (ramp.up, ramp.size, ramp.overwriteExisting));
        Assert.NotNull(ramp.gradient);
        Assert.True(System.Attribute.IsDefined(typeof(RampAsset), typeof(CreateAssetMenuAttribute)));
        Assert.Null(ScriptableObject.CreateInstance<Readme>().sections);
    }
}
