/*
 * Builds an edge collider from four points just outside the camera view and switches it on or off.
 * Awake caches the camera, this object's EdgeCollider2D and a reusable point list, then disables
 * the collider. SetEdges recomputes the points from the current screen size and camera and enables
 * it, and ClearEdges disables it again. The points run bottom-right, top-right, top-left,
 * bottom-left, and an edge collider is an open polyline, so they give a right side, a top and a
 * left side with no bottom.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.GroundView {
    [RequireComponent (typeof (EdgeCollider2D))]
    public class Boundaries : MonoBehaviour {
        private Camera mainCamera;
        private EdgeCollider2D edgeCollider;
        private List<Vector2> colliderPoints;
        private Vector3 screenSize;
        private GroundManager gameScript;
        /// <summary>
        /// Paddings are screen pixels added to pixel coordinates before ScreenToWorldPoint, while
        /// cameraMoved is subtracted from each world x afterwards.
        /// </summary>
        private float sidePaddings = 50.0f;
        private float topPadding = 200.0f;
        private float cameraMoved = 100.0f;

        private void Awake () {
            mainCamera = Camera.main;
            edgeCollider = gameObject.GetComponent<EdgeCollider2D> ();
            colliderPoints = new List<Vector2> ();
            gameScript = GetComponentInParent<GroundManager> ();
            ClearEdges ();
        }

        public void SetEdges () {
            colliderPoints.Clear ();
            // Bottom
            screenSize = mainCamera.ScreenToWorldPoint (new Vector3 (Screen.width + sidePaddings, 0.0f, 0.0f));
            colliderPoints.Add (new Vector2 (screenSize.x - cameraMoved, screenSize.y));
            // Right
            screenSize = mainCamera.ScreenToWorldPoint (new Vector3 (Screen.width + sidePaddings, (Screen.height + topPadding), 0.0f));
            colliderPoints.Add (new Vector2 (screenSize.x - cameraMoved, screenSize.y));
            // Top
            screenSize = mainCamera.ScreenToWorldPoint (new Vector3 (-sidePaddings, (Screen.height + topPadding), 0.0f));
            colliderPoints.Add (new Vector2 (screenSize.x - cameraMoved, screenSize.y));
            // Left
            screenSize = mainCamera.ScreenToWorldPoint (new Vector3 (-sidePaddings, 0.0f, 0.0f));
            colliderPoints.Add (new Vector2 (screenSize.x - cameraMoved, screenSize.y));
            // The list is cleared at the start of every call, so the array assigned here always
            // holds exactly four points.
            edgeCollider.points = colliderPoints.ToArray ();
            edgeCollider.enabled = true;
        }

        public void ClearEdges () {
            edgeCollider.enabled = false;
        }
    }
}
