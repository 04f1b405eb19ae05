/*
 * Checks ControllerScript through Host as the example drives it: the scene after Start, after one
 * Update, and after a frame with R held. The remaining tests build a Map and Classes directly and
 * check single UpdateParticle steps against worked numbers. Scene and Input are static, and
 * Host.Load clears the scene before each controller test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SimulationTests
{
    // The jobs, through ControllerScript as the example sets it up.

    [Fact]
    public void StartBuildsParticlesSpritesAndBorders()
    {
        ControllerScript c = Host.Load(3, 100, 10, 50);
        Assert.Equal(50, c.X.Length);
        // That is 50 particle sprites plus four border objects.
        Assert.Equal(54, Scene.Objects.Count);
        for (int i = 0; i < 50; i++)
        {
            Assert.Contains(c.Visible[i], Scene.Objects);
            Assert.Equal(c.X[i].Color, c.Visible[i].GetComponent<SpriteRenderer>().color);
            // Each sprite's scale is the particle's diameter times 0.335, the same on both axes.
            float scale = c.X[i].Radius * 2 * 0.335f;
            Assert.Equal(new Vector2(scale, scale), c.Visible[i].transform.localScale);
            Assert.InRange(c.X[i].position.x, -50, 50);
            Assert.InRange(c.X[i].position.y, -50, 50);
        }
        // Except keeps the scene's order, so the four borders must sit at ±51 for map size 100, in
        // the order left, right, bottom, top.
        List<Vector2> borders = Scene.Objects.Except(c.Visible).Select(g => g.transform.position).ToList();
        Assert.Equal(new[] { new Vector2(-51, 0), new Vector2(51, 0), new Vector2(0, -51), new Vector2(0, 51) }, borders);
    }

    [Fact]
    public void UpdateMovesParticlesAndTheirSprites()
    {
        ControllerScript c = Host.Load(3, 100, 10, 50);
        Vector2[] before = c.X.Select(p => p.position).ToArray();
        Host.Frame(c, false);
        for (int i = 0; i < 50; i++)
        {
            Assert.Equal(c.X[i].position, c.Visible[i].transform.position);
        }
        // This passes if at least one particle's position changed.
        Assert.Contains(c.X, p => !before.Contains(p.position));
    }

    [Fact]
    public void HoldingRRebuildsTheWorld()
    {
        ControllerScript c = Host.Load(3, 100, 10, 50);
        Classes[] oldParticles = c.X;
        Particle[] oldTypes = c.P;
        GameObject[] oldSprites = c.Visible;
        Host.Frame(c, true);
        // The count returns to 54 and none of the old sprites remain, so the rebuild destroyed the
        // old objects rather than adding beside them.
        Assert.Equal(54, Scene.Objects.Count);
        Assert.Empty(oldSprites.Intersect(Scene.Objects));
        Assert.Empty(oldParticles.Intersect(c.X));
        Assert.Equal(50, c.X.Length);
        Assert.NotSame(oldTypes, c.P);
    }

    // The rules the jobs rest on.

    static Map NewMap()
    {
        return new Map(100, 10, -50, -50);
    }

    static Classes Place(float radius, int number, float x, float y, ref Map m)
    {
        Classes c = new Classes(new Particle(radius, 60, number, new Color(1, 1, 1), 2, 20), ref m);
        c.position = new Vector2(x, y);
        return c;
    }

    [Fact]
    public void OverlappingParticlesInTheCornerSectionPushApartByTheOverlap()
    {
        Map m = NewMap();
        Classes a = Place(0.8f, 0, -45f, -45f, ref m);
        Classes b = Place(0.7f, 1, -43.8f, -45f, ref m);
        a.UpdateParticle();
        // The centres are 1.2 apart against a radius sum of 1.5, an overlap of 0.3, so a moves
        // from -45 to -45.3 along x only.
        Assert.Equal(-45.3f, a.position.x, 4);
        Assert.Equal(-45f, a.position.y, 4);
        // b was never updated, yet it still sits in the corner section.
        Assert.Contains(b, m.ClassInSection[0][0]);
    }

    [Fact]
    public void GridSectionFollowsTheParticle()
    {
        Map m = NewMap();
        Classes a = Place(0.8f, 0, 15f, -45f, ref m);
        a.UpdateParticle();
        Assert.DoesNotContain(a, m.ClassInSection[0][0]);
        // The section index is floor((coordinate + 50) / 10): x 15 gives 6 and y -45 gives 0.
        Assert.Contains(a, m.ClassInSection[6][0]);
        a.position = new Vector2(15f, 25f);
        a.UpdateParticle();
        Assert.DoesNotContain(a, m.ClassInSection[6][0]);
        // Moving y to 25 gives floor(75 / 10) = 7, and the old cell no longer holds a.
        Assert.Contains(a, m.ClassInSection[6][7]);
    }

    [Fact]
    public void TheRuleOfTheOtherParticlesTypeMovesAlongTheLineBetweenThem()
    {
        Map m = NewMap();
        Classes a = Place(0.8f, 0, -45f, -45f, ref m);
        Place(0.8f, 1, -42f, -45f, ref m);
        // Only the rule for type 1 exists, so using the particle's own type fails.
        a.E = new Equation[] { null, new Equation() };
        // The centres are 3 apart, so the rule is evaluated at that distance plus 1.
        float force = a.E[1].MathO(3 + 1);
        a.UpdateParticle();
        // A positive result pushes away (to smaller x), a negative one pulls closer; then drag 0.6.
        Assert.Equal(-45f - force * 0.6f / (System.MathF.Abs(force) + 1), a.position.x, 4);
    }

    [Fact]
    public void DragSlowsAndMaxSpeedCaps()
    {
        Map m = NewMap();
        Classes a = Place(0.8f, 0, 0f, 0f, ref m);
        // Drag 60 and MaxSpeed 20 become 0.6 and 0.4; speed 1 is multiplied by 0.6 / 2.
        a.velocity = new Vector2(1, 0);
        a.UpdateParticle();
        Assert.Equal(0.3f, a.position.x, 4);
        // Speed 10 becomes 0.6 · 10 / 11 ≈ 0.55, capped at 0.4.
        a.velocity = new Vector2(10, 0);
        a.UpdateParticle();
        // Positions accumulate: 0.3 from the first step plus the capped 0.4 gives 0.7.
        Assert.Equal(0.7f, a.position.x, 4);
    }

    [Fact]
    public void TheBorderKeepsTheDiscInside()
    {
        Map m = NewMap();
        Classes a = Place(0.8f, 0, 49.9f, -49.9f, ref m);
        a.UpdateParticle();
        // The disc ends 0.85 inside the edge at ±50 on both axes, slightly more than its radius of
        // 0.8.
        Assert.Equal(49.15f, a.position.x, 4);
        Assert.Equal(-49.15f, a.position.y, 4);
    }

    [Fact]
    public void MathOKeepsItsSignAndFadesWithDistance()
    {
        HashSet<float> signs = new HashSet<float>();
        // The candidates are 1/1.1^n and 1/1.2^n for n from 1 to 3.
        float[] possible = { 1 / 1.1f, 1 / 1.21f, 1 / 1.331f, 1 / 1.2f, 1 / 1.44f, 1 / 1.728f };
        for (int i = 0; i < 200; i++)
        {
            Equation e = new Equation();
            float near = e.MathO(1);
            float far = e.MathO(4);
            signs.Add(System.MathF.Sign(near));
            Assert.Equal(System.MathF.Sign(near), System.MathF.Sign(far));
            // The magnitude must be strictly smaller at distance 4 than at distance 1.
            Assert.True(System.MathF.Abs(far) < System.MathF.Abs(near));
            Assert.Contains(possible, v => System.MathF.Abs(System.MathF.Abs(near) - v) < 1e-4f);
        }
        // Both signs must turn up somewhere among the 200 new equations.
        Assert.Equal(new HashSet<float> { 1, -1 }, signs);
    }
}
