/*
 * Sets up, steps and resets the particle simulation on a square map centred at the origin. `Start`
 * creates random particle types and particles, a sprite for each particle, and four border
 * objects. `Update` steps every particle in array order, so later particles see the already-moved
 * positions of earlier ones, and then copies each position to its sprite. Holding R rebuilds the
 * particles and sprites through `Restart`.
 */
using UnityEngine;

public class ControllerScript : MonoBehaviour
{
    public int ParticleTypeAmount;
    public int MapSize;
    public int MapDivisionSize;
    public Map M;
    public Particle[] P;
    public int ParticleCount;
    public Classes[] X;
    public GameObject[] Visible;
    int particleSize;
    public GameObject prefa;
    public GameObject Borders;
    Vector2 MapLocation;
    // Start is called before the first frame update
    void Start()
    {
        // Halving the size puts the map's corner at -MapSize/2 on both axes, so the map is centred
        // at the origin.
        MapLocation = new Vector2(-MapSize/2, -MapSize/2);
        M = new Map(MapSize, MapDivisionSize, (int)MapLocation.x, (int)MapLocation.y);
        P = new Particle[ParticleTypeAmount];
        X = new Classes[ParticleCount];
        Visible = new GameObject[ParticleCount];
        
        for(int i = 0; i < ParticleTypeAmount; i++)
        {
            // Radius falls between 0.6 and 1.01, drag is an integer from 50 to 70 (0.5–0.7 after
            // `Particle` divides it), and max speed is an integer from 10 to 30 (0.2–0.6 per
            // update).
            P[i] = new Particle(Random.Range(60f, 101f) / 100f, Random.Range(50, 71), i, new Color(Random.Range(0f, 101f) / 100f, Random.Range(0f, 101f) / 100f, Random.Range(0f, 101f) / 100f), ParticleTypeAmount, Random.Range(10, 31));
        }
        for(int i = 0; i < ParticleCount; i++)
        {

            // Passes `M` by reference, and each particle adds itself to a grid bucket inside its
            // constructor.
            X[i] = new Classes(P[Random.Range(0, P.Length)], ref M);
            M.AllClasses.Add(X[i]);
            Visible[i] = Instantiate(prefa);
            Visible[i].GetComponent<SpriteRenderer>().color = X[i].Color;
            // Sprites start at the map centre and only move to the particle's position on the
            // first `Update`.
            Visible[i].transform.position = new Vector2(MapLocation.x + (MapSize / 2), MapLocation.y + (MapSize / 2));
            Visible[i].transform.localScale = new Vector2(X[i].Radius * 2 * 0.335f, X[i].Radius * 2 * 0.335f);
        }
        GameObject g = Instantiate(Borders);
        g.transform.localScale = new Vector2(0.0625f, MapSize * 0.25f);
        g.transform.position = new Vector2(-MapSize / 2 - 1, 0);
        g = Instantiate(Borders);
        g.transform.localScale = new Vector2(0.0625f, MapSize * 0.25f);
        g.transform.position = new Vector2(MapSize / 2 + 1, 0);
        g = Instantiate(Borders);
        g.transform.localScale = new Vector2(MapSize * 0.25f, 0.0625f);
        g.transform.position = new Vector2(0, -MapSize / 2 - 1);
        g = Instantiate(Borders);
        g.transform.localScale = new Vector2(MapSize * 0.25f, 0.0625f);
        g.transform.position = new Vector2(0, MapSize / 2 + 1);
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < ParticleCount; i++)
        {
            X[i].UpdateParticle();
            Visible[i].transform.position = X[i].position;
        }
        // `GetKey` is true on every frame the key is held, so holding R rebuilds the simulation
        // again on each of those frames.
        if (Input.GetKey(KeyCode.R)) 
        {
            Restart();
        }

    }
    /// <summary>
    /// Rebuilds the map, types, particles and sprites the same way `Start` does. The border objects
    /// created in `Start` are kept as they are.
    /// </summary>
    void Restart()
    {
        foreach(GameObject g in Visible)
        {
            Destroy(g);
        }
        MapLocation = new Vector2(-MapSize / 2, -MapSize / 2);
        M = new Map(MapSize, MapDivisionSize, (int)MapLocation.x, (int)MapLocation.y);
        P = new Particle[ParticleTypeAmount];
        X = new Classes[ParticleCount];
        Visible = new GameObject[ParticleCount];
        for (int i = 0; i < ParticleTypeAmount; i++)
        {
            P[i] = new Particle(Random.Range(60f, 101f) / 100f, Random.Range(50, 71), i, new Color(Random.Range(0f, 101f) / 100f, Random.Range(0f, 101f) / 100f, Random.Range(0f, 101f) / 100f), ParticleTypeAmount, Random.Range(10, 31));
        }
        for (int i = 0; i < ParticleCount; i++)
        {

            X[i] = new Classes(P[Random.Range(0, P.Length)], ref M);
            M.AllClasses.Add(X[i]);
            Visible[i] = Instantiate(prefa);
            Visible[i].GetComponent<SpriteRenderer>().color = X[i].Color;
            Visible[i].transform.position = new Vector2(MapLocation.x + (MapSize / 2), MapLocation.y + (MapSize / 2));
            Visible[i].transform.localScale = new Vector2(X[i].Radius * 2 * 0.335f, X[i].Radius * 2 * 0.335f);
        }
    }
}
