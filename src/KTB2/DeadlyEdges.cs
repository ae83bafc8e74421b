/*
 * Adds two edge colliders, one above and one below the camera view, and ends the game when a
 * Player-tagged body touches either. Both are created in Awake and disabled in Start. DrawEdges
 * recomputes their points from the camera and padding and enables them, and GameManager.Start
 * calls it. Both collision callbacks forward to GameManager.DeadlyTouch, whose HandleGameOver acts
 * only while runGame is true, so repeated contacts in one run end it only once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.KTB2 {
    public class DeadlyEdges : MonoBehaviour {
        private Camera mainCamera;
        private GameManager gameScript;
        private float paddings = 30.0f;
        private EdgeCollider2D topEdge;
        private EdgeCollider2D bottomEdge;
        private List<Vector2> topPoints;
        private List<Vector2> bottomPoints;
        private Vector3 screenSize;

        private void Awake () {
            gameScript = GetComponentInParent<GameManager> ();
            mainCamera = Camera.main;

            // Two colliders on one object stay separate polylines, but collisions with either of
            // them reach this script's callbacks.
            topEdge = gameObject.AddComponent<EdgeCollider2D> ();
            bottomEdge = gameObject.AddComponent<EdgeCollider2D> ();

            topPoints = new List<Vector2> ();
            bottomPoints = new List<Vector2> ();
        }

        private void Start () {
            // DrawEdges enables the edges again, so they end up on only if GameManager.Start's
            // call to DrawEdges runs after this.
            DisableEdges ();
        }

        private void OnCollisionEnter2D (Collision2D touch) {
            if (touch.gameObject.tag == "Player") {
                gameScript.DeadlyTouch ();
            }
        }

        /// <summary>
        /// Stay fires on every physics step while contact lasts, so a body that is already touching
        /// when a run starts still ends that run.
        /// </summary>
        private void OnCollisionStay2D (Collision2D touch) {
            if (touch.gameObject.tag == "Player") {
                gameScript.DeadlyTouch ();
            }
        }

        public void DisableEdges () {
            topEdge.enabled = false;
            bottomEdge.enabled = false;
        }

        /// <summary>
        /// ScreenToWorldPoint gives world positions, but collider points are local to this
        /// transform. The points are taken from the camera, and the padding from GameManager, at
        /// call time.
        /// </summary>
        public void DrawEdges () {
            paddings = gameScript.edgePaddings;
            topEdge.enabled = true;
            bottomEdge.enabled = true;

            topPoints.Clear ();
            // Top left
            screenSize = mainCamera.ScreenToWorldPoint (new Vector3 (-paddings, Screen.height + paddings, 0.0f));
            topPoints.Add (new Vector2 (screenSize.x, screenSize.y));
            // Top right
            screenSize = mainCamera.ScreenToWorldPoint (new Vector3 (Screen.width + paddings, Screen.height + paddings, 0.0f));
            topPoints.Add (new Vector2 (screenSize.x, screenSize.y));
            topEdge.points = topPoints.ToArray ();

            bottomPoints.Clear ();
            // Bottom left
            screenSize = mainCamera.ScreenToWorldPoint (new Vector3 (-paddings, -paddings, 0.0f));
            bottomPoints.Add (new Vector2 (screenSize.x, screenSize.y));

            // Bottom right
            screenSize = mainCamera.ScreenToWorldPoint (new Vector3 (Screen.width + paddings, -paddings, 0.0f));
            bottomPoints.Add (new Vector2 (screenSize.x, screenSize.y));
            bottomEdge.points = bottomPoints.ToArray ();
        }

        private void Update () {
            // DrawEdges reads the padding itself, so this copy changes nothing that is drawn.
            paddings = gameScript.edgePaddings;
        }
    }
}
