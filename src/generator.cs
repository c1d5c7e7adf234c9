/*
 * Places up to objectsToCreate prefabs, picked at random from a slice of the objects list, on an X
 * by Z grid spaced 20 units apart. Each candidate is spawned, tested with upward raycasts around
 * its position, and then either kept or destroyed at once. With randomize on, each cell is tried
 * with a one-in-five chance per sweep, and the grid is swept up to objectsToCreate times to reach
 * the count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class generator : MonoBehaviour
{
    [System.Serializable]
    public class rangeValues
    {
        public int min = 0;
        public int max = 5;
    };
    [System.Serializable]
    public class gridSize
    {
        public int x = 10;
        public int z = 10;
    }
    [Header("1.Ile obiektów stworzyć? ---------------------------------------")]
    public int objectsToCreate = 10;
    [Header("2.W jakim zakresie? Z listy obiektów. ---------------------------")]
    [Space(5)]
    public rangeValues selectRange;
    [Header("3.Długość i głębokość siatki X/Z -------------------------------")]
    [Space(5)]
    public gridSize sizeOfGrid;
    [Header("4.Czy obiekty układać w sposób losowy? -------------------------------")]
    [Space(5)]
    public bool randomize = true;
    [Header("5.Lista obiektów do stworzenia ---------------------------------")]
    [Space(5)]
    public List<GameObject> objects = new List<GameObject>();

    private List<GameObject> createdObjs = new List<GameObject>();

    
    
    // Use this for initialization
    void Start()
    {
        // Random.Range with ints excludes max, so clamping max to the list count still allows the
        // last element to be picked; min is not clamped.
        if (selectRange.max > objects.Count)
            selectRange.max = objects.Count;
        // create has no yield before its end, so the whole placement runs inside this Start call.
        StartCoroutine("create");
    }


    IEnumerator create()
    {
        for (int p = 0; p < objectsToCreate; p++)
        {
            for (int i = 0; i < sizeOfGrid.x; i++)
            {
                for (int j = 0; j < sizeOfGrid.z; j++)
                {
                    // Once the count is reached, break leaves only the z loop; the remaining x and
                    // p iterations still run but create nothing.
                    if (createdObjs.Count < objectsToCreate)
                    {
                        if (randomize)
                        {
                            // Random.Range(0, 5) returns 0 to 4, so each cell is tried with a
                            // one-in-five chance.
                            if (Random.Range(0, 5) == 1)
                                createObj(i, j);

                        }
                        else
                            
                            createObj(i, j);
                        
                    }   
                    else
                        break;
                }
            }
        }

        yield break;
    }



    private void createObj(int p, int q)
    {
        //Zakres od min do max gdzie zaczynamy od jedynki
        GameObject xProxy = Instantiate(objects[Random.Range(selectRange.min, selectRange.max)], Vector3.zero, Quaternion.identity);
        // Grid indices become world positions 20 units apart; cell (2, 3) sits at (40, 0, 60).
        xProxy.transform.position = new Vector3(p * 20, 0, q * 20);
        // The first child stays inactive while the area is tested and is switched back on only for
        // kept objects, so every prefab needs at least one child.
        xProxy.transform.GetChild(0).gameObject.SetActive(false);
        if (checkArea(xProxy))
        {
            //Dodaje do listy obiektów stworzonych
            createdObjs.Add(xProxy);
            //Załączam przezbroczystość
            xProxy.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            Destroy(xProxy);
        }
    }
    //sprawdzanie rzutu na płaszczyznę
    bool checkArea(GameObject xProxy)
    {
        // o and p each take -10, 0 and 10, so the rays sample a 3x3 pattern 10 units apart over a
        // 20 by 20 square centred on the candidate. Each ray starts 1 unit below it and reaches 10
        // units along its up axis, and any hit rejects the spot.
        for (int o = -10; o < 20; o += 10)
        {
            RaycastHit hit;
            // This ray repeats the p = 0 ray of the inner loop below.
            Physics.Raycast(new Vector3(xProxy.transform.position.x + o, xProxy.transform.position.y - 1 , xProxy.transform.position.z ), xProxy.transform.up, out hit, 10f);
            Debug.DrawRay(new Vector3(xProxy.transform.position.x + o, xProxy.transform.position.y - 1, xProxy.transform.position.z ), xProxy.transform.up * 10f, Color.green, 1f);
            if (hit.collider != null)
                return false;


            for (int p = -10; p < 20; p += 10)
            {

                Physics.Raycast(new Vector3(xProxy.transform.position.x + o, xProxy.transform.position.y - 1, xProxy.transform.position.z + p), xProxy.transform.up, out hit, 10f);
                Debug.DrawRay(new Vector3(xProxy.transform.position.x + o, xProxy.transform.position.y - 1, xProxy.transform.position.z + p), xProxy.transform.up * 10f, Color.green, 1f);
                if (hit.collider != null)
                    return false;


            }
        }
        // Reached only when none of the rays hit a collider.
        return true;
    }

}
