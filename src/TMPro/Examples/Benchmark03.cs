/*
 * Start spawns NumberOfNPC text objects at the origin, each showing a yellow "@" at size 96. They
 * are TextMeshPro components when SpawnType is 0 and legacy TextMesh components for any other
 * value.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType;
        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake()
        {

        }

        void Start()
        {
            // Every object gets position (0,0,0), so all of them overlap exactly.
            for (int i = 0; i < NumberOfNPC; i++)
            {
                // Spawn new TextMeshPro Object.
                if (SpawnType == 0)
                {
                    var go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    var go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // The legacy branch needs TheFont assigned, and its material goes on the
                    // renderer so the mesh draws with that font's own material.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }

            }
        }

    }
}
