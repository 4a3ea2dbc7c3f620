/*
 * Streams level parts along the x axis around the object tagged Player. Each frame it first
 * destroys the oldest part if it is far enough behind, then appends parts ahead until the next
 * attach point is at least partDrawDistance beyond the player. Every part prefab needs "Start
 * Point" and "End Point" children. A new part is placed so its start point lands on
 * nextPartPosition, and its end point becomes the next attach position.
 */
using UnityEngine;

namespace JALVAVEL
{
    public class PartsController : MonoBehaviour
    {
        public Transform[] parts;
        public PartOrder order;
        public Vector3 nextPartPosition;
        public float partDrawDistance = 30;
        public float partDeleteDistance = 30;

        public enum PartOrder
        {
            Sequential, Random, SequentialThenRandom
        }

        private GameObject player;
        private int nextPartIndex = 0;

        void Awake()
        {
            player = GameObject.FindWithTag("Player");
        }

        // Start is called before the first frame update
        void Start()
        {
            LoadParts();
        }

        // Update is called once per frame
        void Update()
        {
            RemoveParts();
            LoadParts();
        }

        private void LoadParts()
        {
            while ((nextPartPosition - player.transform.position).x < partDrawDistance)
            {
                Transform newPart;
                if (order == PartOrder.Random || (order == PartOrder.SequentialThenRandom && nextPartIndex >= parts.Length))
                {
                    newPart = parts[Random.Range(0, parts.Length)];
                }
                else if (nextPartIndex < parts.Length)
                {
                    newPart = parts[nextPartIndex];
                    nextPartIndex++;
                }
                else
                {
                    // Sequential parts are used up, so spawning stops. Without this return the
                    // while loop would have nothing to place.
                    return;
                }

                // With nextPartPosition at (10,0,0) and a start point at local (-2,0,0), the
                // part's root goes to (12,0,0).
                var newPos = nextPartPosition - newPart.Find("Start Point").localPosition;
                Transform instance = Instantiate(newPart, newPos,
                    newPart.rotation, transform);
                nextPartPosition = instance.Find("End Point").position;
            }
        }

        private void RemoveParts()
        {
            if (transform.childCount > 0)
            {
                // Child 0 is the oldest part because each new instance is added last. At most one
                // part is removed per frame.
                var leftMostPart = transform.GetChild(0);
                if ((player.transform.position - leftMostPart.Find("End Point").position).x > partDeleteDistance)
                {
                    Destroy(leftMostPart.gameObject);
                }
            }

        }
    }
}
