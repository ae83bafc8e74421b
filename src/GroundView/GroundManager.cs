/*
 * Places a ball at a spawn point and switches its physics on or off through
 * Rigidbody2D.isKinematic. PrepareGame makes the ball kinematic so gravity and forces stop moving
 * it. RespawnBall and PrepareBall move it to the spawn, or 10 units above it, and make it dynamic
 * again. Its public padding fields are read once by GroundBoundary in its Awake.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GroundView {
    public class GroundManager : MonoBehaviour {

        public Manager.Manager manager;
        public GameObject ballObject;
        public GameObject groundObject;
        public GameObject groundSprites;
        public GameObject spawnObject;
        private GroundBoundary groundBoundary;
        private Boundaries sideBoundaries;
        private Renderer _ballRenderer;
        public float edgeSidePaddings = 50;
        public float edgeTopPadding = 200.0f;
        public float cameraMoved = 100.0f;

        private void Awake () {
            // This overwrites any inspector value, so a Manager must sit on this same GameObject
            // for the field to be set.
            manager = GetComponent<Manager.Manager> ();
        }

        private void Start () {
            _ballRenderer = ballObject.GetComponent<Renderer> ();
        }

        private void Update () {

        }

        private void isBallInView () {
            if (!_ballRenderer.isVisible) // if false
            {
                RespawnBall ();
            }
        }

        public void RespawnBall () {
            ballObject.transform.position = spawnObject.transform.position;
            ballObject.GetComponent<Rigidbody2D> ().isKinematic = false;
        }

        public void PrepareBall () {
            Vector3 temp = spawnObject.transform.position;
            temp.y += 10.0f;
            ballObject.transform.position = temp;
            ballObject.GetComponent<Rigidbody2D> ().isKinematic = false;

        }

        public void PrepareGame () {
            ballObject.GetComponent<Rigidbody2D> ().isKinematic = true;
        }

        /// <summary>
        /// WaitForSecondsRealtime ignores Time.timeScale, so the ball waits 100 units below the
        /// spawn for one real second even while time is paused, then is raised to 10 above and
        /// released.
        /// </summary>
        private IEnumerator WaitForScreen () {
            Vector3 temp = spawnObject.transform.position;
            temp.y -= 100.0f;
            ballObject.transform.position = temp;
            yield return new WaitForSecondsRealtime (1.0f);
            Vector3 newTemp = spawnObject.transform.position;
            newTemp.y += 10.0f;
            ballObject.transform.position = newTemp;
            ballObject.GetComponent<Rigidbody2D> ().isKinematic = false;
        }
    }
}
