/*
 * These checks need no scene: each one builds objects in code or loads an asset from Resources and
 * calls a single rule directly. The rules covered are route finding over NavPoint links, mapping
 * an angle to a car side, the speed-to-damage curve of DamageCount, and the repair bookkeeping of
 * DamageInfo. Point, Link and Count are helpers that build the graph nodes and the damage curves.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rules that need no scene: routes, sides, damage and repair.</summary>
public class RulesTests : EngineTest
{
    static NavPoint Point(string name, float x, float z)
    {
        var point = new GameObject(name).AddComponent<NavPoint>();
        point.transform.position = new Vector3(x, 0, z);
        point.navLinks = new List<NavPoint>();
        return point;
    }

    /// <summary>
    /// Links are added in both directions, so every edge can be walked either way.
    /// </summary>
    static void Link(NavPoint a, NavPoint b) { a.navLinks.Add(b); b.navLinks.Add(a); }

    [Fact]
    public void PathFounderTakesTheShortestRouteAndNoneToAnUnlinkedPoint()
    {
        NavPoint a = Point("A", 0, 0), b = Point("B", 0, 10), c = Point("C", 0, 20), far = Point("Far", 30, 10), lone = Point("Lone", 50, 50);
        Link(a, b); Link(b, c); Link(a, far); Link(far, c);
        // Outside is linked from A one way only and is left out of RefreshGraph, so the search
        // must cope with a neighbour that is not in the graph.
        a.navLinks.Add(Point("Outside", 0, -10));
        var founder = new PathFounder();
        founder.RefreshGraph(new[] { a, b, c, far, lone });

        // A-B-C is 20 long, while A-Far-C is about 31.6 + 31.6 = 63.2, so the search must take the
        // route through B.
        founder.FoundPath(a, c, out var path);
        Assert.Equal(new[] { a, b, c }, path);

        // Lone has no links, so no path is found and the out value is null.
        founder.FoundPath(a, lone, out var none);
        Assert.Null(none);
    }

    [Fact]
    public void GetSideFollowsTheAngleBandsAndABoundIsFront()
    {
        var sides = Resources.Load<CarDamage>("CarDamage");
        // Per the assertions, 0 is Front, ±45 are the front corners and ±135 the back corners,
        // while the bounds 90 and 180 fall to Front.
        Assert.Equal(SideEnum.Front, sides.GetSide(0));
        Assert.Equal(SideEnum.FrontRight, sides.GetSide(45));
        Assert.Equal(SideEnum.BackRight, sides.GetSide(135));
        Assert.Equal(SideEnum.FrontLeft, sides.GetSide(-45));
        Assert.Equal(SideEnum.BackLeft, sides.GetSide(-135));
        Assert.Equal(SideEnum.Front, sides.GetSide(90));
        Assert.Equal(SideEnum.Front, sides.GetSide(180));
    }

    static DamageCount Count(params (float speed, float damage)[] points)
    {
        var count = ScriptableObject.CreateInstance<DamageCount>();
        count.countDamages = new List<DamageCount.CountDamage>();
        foreach (var (speed, damage) in points)
            count.countDamages.Add(new DamageCount.CountDamage { partSpeed = speed, countDamage = damage });
        return count;
    }

    [Fact]
    public void DamageFollowsTheFirstSegmentAboveTheSpeedFromItsStartPoint()
    {
        // At 50 on the segment from (0, 10) to (100, 60): 10 + 50 × 50 / 100 = 35.
        Assert.Equal(35, Count((0, 10), (100, 60)).Damage(50), 3);
        // Both segments end above 10; the first one, 20/50, decides.
        Assert.Equal(4, Count((0, 0), (50, 20), (200, 100)).Damage(10), 3);
        // A speed past every point, or a curve with only one point, gives 75.
        Assert.Equal(75, Count((0, 0), (100, 50)).Damage(120));
        Assert.Equal(75, Count((0, 0)).Damage(10));
    }

    [Fact]
    public void DamageKoefMaxSpeedIsTheDamageOverThePartSpeedsInPercentOfMaxSpeed()
    {
        Assert.Equal(0.1f, Count((50, 10), (100, 20)).DamageKoefMaxSpeed(200), 4);
        // An empty curve yields NaN, not zero.
        Assert.True(float.IsNaN(Count().DamageKoefMaxSpeed(200)));
    }

    [Fact]
    public void ACarWithoutADamageEntryIsNotRepairedAndGetsAnUndamagedOneWhenPriced()
    {
        var info = ScriptableObject.CreateInstance<DamageInfo>();
        info.infoCarDamage = new List<InfoCarDamage>();
        // Repairing a car type with no entry changes nothing, while pricing it adds an undamaged
        // entry for that type and reports 0.
        info.RepearCar(CarType.Pickup);
        Assert.Empty(info.infoCarDamage);
        Assert.Equal(0, info.ConditionDamageCar(CarType.Pickup));
        Assert.Equal(CarType.Pickup, Assert.Single(info.infoCarDamage).carType);
    }
}
