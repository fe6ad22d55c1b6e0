using UnityEngine;
using static Static;

public class Shooting_Missiles : MonoBehaviour
{
    public GameObject missile;
    public float reloadspeed;
    public float destroydelay;
    public int multishoot;
    float maxreloadspeed;
    // Start is called before the first frame update
    void Start()
    {
        reloadspeed = Find_Upgrade("Reload Speed");
        destroydelay = Find_Upgrade("Projectile Duration");

        multishoot = (int) Find_Tech_Value("Multishoot Amount", "");

        maxreloadspeed = reloadspeed;
    }

    // Update is called once per frame
    void Update()
    {
        // reloadspeed serves as the remaining cooldown, while maxreloadspeed holds the full reload
        // time.
        reloadspeed -= Time.deltaTime;

        if(Input.GetMouseButtonDown(0) && reloadspeed <= 0){
            reloadspeed = maxreloadspeed;

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            Vector3 goal_direction = ray.direction;

            // Aims at the first opaque hit; one with no renderer counts as opaque. Without one, the
            // missile follows the plain camera ray direction.
            RaycastHit[] hits = Physics.RaycastAll(ray, 1000f);
            // RaycastAll returns the hits in no set order, so they are sorted nearest first.
            System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));

            foreach(RaycastHit h in hits)
                if(h.transform.GetComponent<Collider>() != null)
                    if(!h.transform.GetComponent<Renderer>() || h.transform.GetComponent<Renderer>().material.color.a != 0.2f){
                        goal_direction = (h.point - transform.position).normalized;
                        break;
                    }

            GameObject new_missile = Instantiate(missile, transform.position, Quaternion.LookRotation(goal_direction));

            new_missile.AddComponent<homing_missiles>().missile = missile;

            Destroy(new_missile, destroydelay);  

            // The first missile is already fired, so multishoot counts the total including it.
            for(int i = 1; i < multishoot; i++){

                Quaternion rotation = Quaternion.LookRotation(goal_direction);
                // Random values are added directly to the quaternion components. Unity normalizes
                // the result when it is assigned as a rotation, so the spread is not a fixed ±30
                // degrees.
                rotation.x += Random.Range(-30f, 30f);
                rotation.y += Random.Range(-30f, 30f);
                rotation.z += Random.Range(-30f, 30f);

                GameObject shot = Instantiate(missile, transform.position + Random.onUnitSphere / 2, rotation);
                shot.AddComponent<homing_missiles>().missile = missile;

                Destroy(shot, destroydelay);  

            }
        }

    }
}
