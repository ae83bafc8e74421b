/*
 * Adds left and right edge colliders just outside the camera view as walls with a shared physics
 * material and no collision callbacks. DrawEdges recomputes both two-point lines from the camera
 * and padding and enables them. GameManager.Start calls it once, so the walls keep those
 * screen-derived points until it is called again. Their points use the same four padded screen
 * corners as the top and bottom edges of DeadlyEdges.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.KTB2 {
    public class SideEdges : MonoBehaviour {
        public PhysicsMaterial2D physicsMaterial;
        private Camera mainCamera;
        private GameManager gameScript;
        /// <summary>
        /// DrawEdges sets this from GameManager before it draws, so the call from GameManager.Start
        /// uses the configured padding too.
        /// </summary>
        private float paddings;
        private EdgeCollider2D leftEdge;
        private EdgeCollider2D rightEdge;
        private List<Vector2> leftPoints;
        private List<Vector2> rightPoints;
        private Vector3 screenSize;

        private void Awake () {
            gameScript = GetComponentInParent<GameManager> ();
            mainCamera = Camera.main;
            // These are created in Awake so they exist before GameManager.Start calls DrawEdges.
            leftEdge = gameObject.AddComponent<EdgeCollider2D> ();
            rightEdge = gameObject.AddComponent<EdgeCollider2D> ();
            leftPoints = new List<Vector2> ();
            rightPoints = new List<Vector2> ();
        }

        private void Start () {

        }
        /// <summary>
        /// Switches both walls off but keeps their points, and DrawEdges turns them back on.
        /// </summary>
        public void DisableEdges () {
            leftEdge.enabled = false;
            rightEdge.enabled = false;
        }

        public void DrawEdges () {
            paddings = gameScript.edgePaddings;
            leftEdge.enabled = true;
            rightEdge.enabled = true;
            // The material is assigned on each draw, so one set in the inspector before a redraw
            // is picked up.
            leftEdge.sharedMaterial = physicsMaterial;
            rightEdge.sharedMaterial = physicsMaterial;
            leftPoints.Clear ();
            // Top left
            screenSize = mainCamera.ScreenToWorldPoint (new Vector3 (-paddings, Screen.height + paddings, 0.0f));
            leftPoints.Add (new Vector2 (screenSize.x, screenSize.y));

            // Bottom left
            screenSize = mainCamera.ScreenToWorldPoint (new Vector3 (-paddings, -paddings, 0.0f));
            leftPoints.Add (new Vector2 (screenSize.x, screenSize.y));

            leftEdge.points = leftPoints.ToArray ();

            rightPoints.Clear ();

            // Top right
            screenSize = mainCamera.ScreenToWorldPoint (new Vector3 (Screen.width + paddings, Screen.height + paddings, 0.0f));
            rightPoints.Add (new Vector2 (screenSize.x, screenSize.y));

            // Bottom right
            screenSize = mainCamera.ScreenToWorldPoint (new Vector3 (Screen.width + paddings, -paddings, 0.0f));
            rightPoints.Add (new Vector2 (screenSize.x, screenSize.y));

            rightEdge.points = rightPoints.ToArray ();
        }

        private void Update () {
            // DrawEdges reads the padding itself, so this copy changes nothing that is drawn.
            paddings = gameScript.edgePaddings;
        }
    }
}
