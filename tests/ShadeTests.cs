/*
 * Checks that Shade places a shadow under its parent ball: flat at height 0.02 while the ball is
 * above -2, and on the ball itself once it drops below.
 */
using UnityEngine;
using Xunit;

public class ShadeTests
{
    /// <summary>
    /// Resets the engine loop, makes the ball at the given spot and gives its shadow a -90 degree x
    /// rotation before Shade is added.
    /// </summary>
    static (GameObject parent, GameObject shadow) Shadow(Vector3 parentAt)
    {
        EngineLoop.Reset();
        GameObject parent = new GameObject("ball");
        parent.transform.position = parentAt;
        GameObject shadow = GameObject.Find("ball/shadow");
        shadow.transform.rotation = Quaternion.AngleAxis(-90, new Vector3(1, 0, 0));
        shadow.AddComponent<Shade>();
        return (parent, shadow);
    }

    [Fact]
    public void AboveMinusTwoTheShadowLiesFlatUnderItsParent()
    {
        var (parent, shadow) = Shadow(new Vector3(3f, 5f, -4f));
        Quaternion start = shadow.transform.rotation;
        EngineLoop.Step();
        // After the parent turns and moves, the shadow must follow to x 1, z 6 while keeping its
        // own rotation.
        parent.transform.rotation = Quaternion.AngleAxis(45, new Vector3(0, 1, 0));
        parent.transform.position = new Vector3(1f, 2f, 6f);
        EngineLoop.Step();

        Assert.True(new Vector3(1f, 0.02f, 6f) == shadow.transform.position, shadow.transform.position.ToString());
        Assert.Equal(start.x, shadow.transform.rotation.x, 5);
        Assert.Equal(start.w, shadow.transform.rotation.w, 5);
    }

    [Fact]
    public void BelowMinusTwoTheShadowSitsOnItsParent()
    {
        var (parent, shadow) = Shadow(new Vector3(3f, -2.5f, -4f));
        EngineLoop.Step();

        Assert.True(new Vector3(3f, -2.5f, -4f) == shadow.transform.position, shadow.transform.position.ToString());
    }
}
