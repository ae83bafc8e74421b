/*
 * Keeps a two-point ground edge along the bottom of the camera view. Awake copies the padding and
 * shift values from the GroundManager on this object or a parent, so later edits there are not
 * seen. Start sets a narrow default segment, and UpdateGroundZone widens it to the full padded
 * screen width.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.GroundView {
    [RequireComponent (typeof (EdgeCollider2D))]
    public class GroundBoundary : MonoBehaviour {
        private float sidePaddings;
        private float cameraMoved;
        private EdgeCollider2D edgeCollider;
        private List<Vector2> colliderPoints;
        private Vector3 screenSize;
        private Camera mainCamera;
        private GroundManager mainScript;

        private void Awake () {
            mainCamera = Camera.main;
            edgeCollider = gameObject.GetComponent<EdgeCollider2D> ();
            colliderPoints = new List<Vector2> ();
            mainScript = GetComponentInParent<GroundManager> ();
            // A NullReferenceException follows here if no GroundManager is found on this object or
            // its parents, because mainScript is dereferenced at once.
            sidePaddings = mainScript.edgeSidePaddings;
            cameraMoved = mainScript.cameraMoved;
        }

        private void Start () {
            SetDefaultGroundZone ();
        }

        public void UpdateGroundZone () {
            colliderPoints.Clear ();
            // Left
            screenSize = mainCamera.ScreenToWorldPoint (new Vector3 (-sidePaddings, 0.0f, 0.0f));
            colliderPoints.Add (new Vector2 (screenSize.x - cameraMoved, screenSize.y));
            // Right
            screenSize = mainCamera.ScreenToWorldPoint (new Vector3 (Screen.width + sidePaddings, 0, 0));
            colliderPoints.Add (new Vector2 (screenSize.x - cameraMoved, screenSize.y));
            edgeCollider.points = colliderPoints.ToArray ();
        }

        public void SetDefaultGroundZone () {
            screenSize = mainCamera.ScreenToWorldPoint (new Vector3 (0.0f, 0.0f, 0.0f));
            colliderPoints.Clear ();
            // Left
            colliderPoints.Add (new Vector2 (-0.5f, screenSize.y));
            // Right
            colliderPoints.Add (new Vector2 (0.5f, screenSize.y));
            edgeCollider.points = colliderPoints.ToArray ();
        }
    }

}
