/*
 * Runs a grid-bucketed particle simulation in which each particle belongs to a randomly generated
 * type. Each `Particle` type owns one `Equation` per type, so attraction or repulsion depends on
 * the pair of types involved. `Classes` holds a live particle and files itself in
 * `Map.ClassInSection`, the grid of buckets. Each call to `UpdateParticle` looks only through the
 * 3 × 3 neighbouring cells, then applies overlap pushes, drag, a speed cap and clamping to the
 * map's square.
 */
using System.Collections.Generic;
using UnityEngine;
public class Classes
{
    public Color Color;
    public float Radius;
    public float Drag;
    public Vector2 velocity = Vector2.zero;
    public Vector2 intersectionVelocity = Vector2.zero;
    public int X;
    public int Y;
    public Map M;
    public float MaxSpeed;
    public int Number;
    public Vector2 position;
    public Equation[] E;
    private int lastX;
    private int lastY;
    public Classes(Particle P, ref Map M)
    {
        Color = P.Col;
        // `Random.Range` gets integer arguments here, so it returns an int and the division by 100
        // is integer division, which yields whole-number start coordinates inside the map.
        position = new Vector2(Random.Range(M.MapX * 100, (M.MapX + M.MapSize ) * 100) / 100, (Random.Range(M.MapY * 100, (M.MapY + M.MapSize) * 100) / 100));
        MaxSpeed = P.MaxSpeed;
        E = P.E;
        Number = P.Number;
        Radius = P.Radius;
        Drag = P.Drag;
        this.M = M;
        // A new particle stands in the section that lastX/lastY name until its first update moves it.
        M.ClassInSection[lastX][lastY].Add(this);
    }
    /// <summary>
    /// Relies on `lastX`/`lastY` still holding the cell recorded by the previous call, so the
    /// particle can be moved out of that bucket before it is added to its new one.
    /// </summary>
    public void UpdateParticle()
    {
        int hits = 0;
        intersectionVelocity = Vector2.zero;
        // Cell indices are relative to the map's corner, e.g. x = -43.7 with MapX = -50 and
        // MapDivisionSize = 10 gives cell 0.
        X = Mathf.FloorToInt((position.x - M.MapX) / M.MapDivisionSize);
        Y = Mathf.FloorToInt((position.y - M.MapY) / M.MapDivisionSize);
        if (lastX != X || lastY != Y)
        {
            M.ClassInSection[lastX][lastY].Remove(this);
            M.ClassInSection[X][Y].Add(this);
        }
        // Looks only at the 3 × 3 block of cells around this particle and skips indices outside
        // the grid. A neighbour more than one cell away is therefore never seen, even before the
        // distance test.
        for(int i = -1; i < 2; i++)
        {
            for (int j = -1; j < 2; j++)
            {
                int x2 = X + i;
                int y2 = Y + j;
                if(x2 >= 0 && x2 < (M.MapSize / M.MapDivisionSize) && y2 >= 0 && y2 < (M.MapSize/ M.MapDivisionSize) && M.ClassInSection[x2][y2].Count > 0)
                {
                    for (int k = 0; k < M.ClassInSection[x2][y2].Count; k++)
                    {
                        if (M.ClassInSection[x2][y2][k] != this && M.ClassInSection[x2][y2][k] != null)
                        {
                            Classes curr = M.ClassInSection[x2][y2][k];
                            if (Vector2.Distance(curr.position, position) <= Radius + (curr.Radius))
                            {
                                // Overlapping particles add a push directed away from `curr`,
                                // scaled by how deep they overlap. With radii 0.8 and 0.7 at
                                // distance 1.0, the push is 0.5 away.
                                intersectionVelocity += (curr.position - position).normalized * -((Radius + (curr.Radius)) - Vector2.Distance(curr.position, position));
                                hits += 1;
                            }
                            
                            else if(Vector2.Distance(curr.position, position) <= M.MapDivisionSize)
                            {
                                // Uses this type's equation for `curr`'s type, indexed by
                                // `curr.Number`, so A's reaction to B can differ from B's reaction
                                // to A. A positive result pushes away from `curr`; a negative one
                                // pulls toward it.
                                velocity += (position - curr.position).normalized * E[curr.Number].MathO(Vector2.Distance(curr.position, position) + (1 / (velocity.magnitude + 1)));
                            }

                        }
                    }
                }
            }
        }
        // Drag weakens as speed rises. With `Drag` 0.6 and speed 0.2, the factor is 0.6 / 1.2 =
        // 0.5.
        velocity *= Drag * (1 / (velocity.magnitude + 1));
        if(velocity.magnitude > MaxSpeed)
        {
            velocity = velocity.normalized * MaxSpeed;
        }
        if(hits > 0)
        {
            intersectionVelocity /= 1f;
        }
        position += intersectionVelocity;
        position += velocity;

        // Stores the cell computed before this move. The next call compares against it, so the
        // bucket always reflects the position one step back.
        lastX = X;
        lastY = Y;
        // Clamping leaves a gap of 0.05 inside each edge, which keeps the next cell index inside
        // the grid.
        if (position.y + Radius > M.MapY + M.MapSize)
        {
            position.y = M.MapY + M.MapSize - Radius - 0.05f;
        }
        if (position.y - Radius < M.MapY)
        {
            position.y = M.MapY + Radius + 0.05f;
        }
        if (position.x + Radius > M.MapX + M.MapSize)
        {
            position.x = M.MapX + M.MapSize - Radius - 0.05f;
        }
        if (position.x - Radius < M.MapX)
        {
            position.x = M.MapX + Radius + 0.05f;
        }
    }
}
/// <summary>
/// Builds a random falloff curve that one particle type applies to its distance from another type.
/// </summary>
public class Equation
{
    private int RandomX;
    private int RandomZ;
    private int Sign;
    delegate float MathOperation(float X);
    public Equation()
    {
        RandomX = Random.Range(0, 2);
        RandomZ = -Random.Range(0, 3);
        // The integer overload returns only -1 or 0, so `Sign` is always 1 or -1 and decides
        // between repulsion and attraction.
        switch (Random.Range(-1, 1))
        {
            case -1:
                Sign = 1;
                break;
            case 0:
                Sign = -1;
                break;
        }
        
    }
    public float MathO(float Input)
    {
        // Evaluates `Sign` × base^-(Input − RandomZ), where the base is 1.1 or 1.2. With base 1.1,
        // `RandomZ` = -1 and `Input` = 2, the magnitude is 1.1^-3 ≈ 0.75, and it shrinks as
        // distance grows.
        return Sign * Mathf.Pow(((11 + RandomX) / 10f), -(Input - RandomZ));
    }
}
public class Particle
{
    public Color Col;
    public float Radius;
    public float Drag;
    public int Number;
    public Equation[] E;
    public float MaxSpeed;
    /// <summary>
    /// `ParticleCount` is the number of types, giving one `Equation` per possible neighbour type.
    /// Speed is divided by 50 and drag by 100 to bring them to per-update scale.
    /// </summary>
    public Particle(float Radius, float Drag, int Number, Color Col, int ParticleCount, float MaxSpeed)
    {
        this.MaxSpeed = MaxSpeed / 50;
        this.Col = Col;
        this.Number = Number;
        this.Radius = Radius;
        this.Drag = Drag / 100;
        E = new Equation[ParticleCount];
        for (int i = 0; i < ParticleCount; i++)
        {
            E[i] = new Equation();
        }
    }
}
public class Map
{
    public List<Classes> AllClasses = new List<Classes>();
    public int MapX;
    public int MapY;
    public int MapSize;
    public int MapDivisionSize;
    public int MapSectionCount;
    public List<Classes>[][] ClassInSection;
    /// <summary>
    /// `ClassInSection` is indexed [x][y] by cell. `MapX`/`MapY` give the map's lower-left corner
    /// in world units.
    /// </summary>
    public Map(int MapSize, int MapDivisionSize, int MapX, int MapY)
    {
        this.MapY = MapY;
        this.MapX = MapX;
        this.MapSize = MapSize;
        this.MapDivisionSize = MapDivisionSize;
        // The grid has MapSize / MapDivisionSize cells per side, e.g. 100 / 10 gives 10 × 10 = 100
        // sections.
        MapSectionCount = MapSize * MapSize / (MapDivisionSize * MapDivisionSize);
        ClassInSection = new List<Classes>[MapSize / MapDivisionSize][];
        for(int i = 0; i < ClassInSection.Length; i++)
        {
            ClassInSection[i] = new List<Classes>[MapSize / MapDivisionSize];
        }
        for (int i = 0; i < ClassInSection.Length; i++)
        {
            for(int j = 0; j < ClassInSection[i].Length; j++)
            {
                ClassInSection[i][j] = new List<Classes>();
            }
        }
    }
}
