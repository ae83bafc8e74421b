/*
 * Runs a climbing game: a parent transform rises on each physics step, the score is how far it has
 * risen, and the player draws lines that hold the ball. StartNewGame resets the score, positions
 * and lines, freezes the ball and starts runGameInit, which sets runGame and wakes the ball after
 * a short delay. While runGame is true, Update creates and prunes DrawLine objects and FixedUpdate
 * scrolls and scores. PauseGame and HandleGameOver clear runGame, and the Manager handles screens,
 * ads, analytics and score reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Game.KTB2 {
    public class GameManager : MonoBehaviour {
        public Manager.Manager managerScript;
        public GameObject ballObject;
        public GameObject boundariesObject;
        public int points;
        /// <summary>
        /// This holds Time.time at the start of a game. Time.time is scaled, so the duration
        /// reported at game over leaves out time spent paused at timeScale 0.
        /// </summary>
        public float time;
        /// <summary>
        /// The parent's y at the last respawn, which FixedUpdate uses as the baseline for points.
        /// </summary>
        public float savedPos;
        public Text pointsObject;
        public Text pointsGameOverObject; 
        public PhysicsMaterial2D linePhysicsMaterial;
        public float edgePaddings;
        public Color lineColor;
        public Transform parent;
        [Range (1, 10)] public float pointsMultiplier = 1.5f;
        public float lineThickness;
        public Material lineMaterial;
        private string SortingLayerName = "Line-";
        [Range (0.01f, 0.05f)] public float moving_speed = 0.03f;
        [Range (0.01f, 0.2f)] public float maxSpeed = 0.1f;
        private float speed = 0.01f;
        public Vector3 delta = Vector3.zero; // Vector between previous and current position
        public Vector3 lastPos = Vector3.zero; // The previous position
        private DeadlyEdges deadlyEdges;
        private SideEdges sideEdges;
        /// <summary>
        /// Every line object created during play that has not yet been destroyed; the removal
        /// passes and removeAllLines keep it in step with Destroy.
        /// </summary>
        private List<GameObject> lineHolder;
        public bool runGame;
        private Rigidbody2D _rigidbody;
        private Camera mainCamera;
        private Renderer _ballRenderer;
        private int linesPainted;

        private void Awake () {
            deadlyEdges = GetComponentInChildren<DeadlyEdges> ();
            sideEdges = GetComponentInChildren<SideEdges> ();
            lineHolder = new List<GameObject> ();
            mainCamera = Camera.main;

        }

        private void Start () {
            // Debug.Break only pauses the editor, so the rest of Start still runs.
            if (!parent || !ballObject || !boundariesObject) {
                Debug.Break ();
            }
            _ballRenderer= ballObject.GetComponent<Renderer>();
            _rigidbody = ballObject.GetComponent<Rigidbody2D> ();
            FreezeBall ();
            deadlyEdges.DrawEdges ();
            sideEdges.DrawEdges ();
        }

        private IEnumerator runGameInit () {
            pointsObject.text = "Get ready!";
            // WaitForSeconds uses scaled time and would never finish at timeScale 0, so
            // StartNewGame and ResumeGame set timeScale to 1 before starting this.
            yield return new WaitForSeconds (0.6f);
            // This is checked again after the wait, so if the screen or mode changed in the
            // meantime the game stays stopped.
            if(managerScript.gameScreen == ScreenType.GameScreen && managerScript.gameMode == Manager.GameMode.Playing){
                runGame = true;
                UnfreezeBall ();
                this.managerScript.analytics.LogScreen("Playing");
            }
            
        }

        public void StartNewGame () {

            if (!runGame) {
                linesPainted = 0;
                Time.timeScale = 1f;
                this.managerScript.openPlayTimeUI();
                this.managerScript.advertisiment.ShowBanner();
                this.managerScript.gameMode = Manager.GameMode.Playing;
                points = 0;
                time = Time.time;
                Vector3 temp = parent.transform.position;
                temp.y = 0.0f;
                parent.transform.position = temp;
                savedPos = 0.0f;
                RespawnBall ();
                FreezeBall ();
                removeAllLines ();
                // The coroutine is started by name, so this string must match the method name.
                StartCoroutine ("runGameInit");
                this.managerScript.analytics.LogEvent("main","game","Started", 1);
            }
        }

        public void ResumeGame () {

            // Unlike StartNewGame, this keeps points, lines and positions and only restores time,
            // UI and mode.
            if (!runGame) {
                Time.timeScale = 1f;
                this.managerScript.openPlayTimeUI();
                this.managerScript.advertisiment.ShowBanner();
                this.managerScript.gameMode = Manager.GameMode.Playing;
                StartCoroutine ("runGameInit");
            }
        }

        public void PauseGame () {
            if (runGame) {
                pointsObject.text = "Paused!";
                // At timeScale 0 FixedUpdate is no longer called, so scrolling and scoring stop.
                Time.timeScale = 0;
                FreezeBall ();
                runGame = false;
                this.managerScript.gameMode = Manager.GameMode.Blocked;
                this.managerScript.openPauseUI();
                this.managerScript.advertisiment.HideBanner();   
                this.managerScript.analytics.LogScreen("Pause"); 
            }
            
        }

        public void HandleGameOver () {
            // The runGame guard means repeated deadly touches in one run report only once.
            if (runGame) {
                runGame = false;
                FreezeBall ();
                this.managerScript.advertisiment.HideBanner();
                pointsGameOverObject.text = "" + points;
                pointsObject.text = "Game over!";
                this.managerScript.gameMode = Manager.GameMode.Blocked;
                this.managerScript.openGameOverUI(); 
                this.managerScript.social_platforms.ReportLifeSaver(points);
                if (points >= 3) {
                    this.managerScript.social_platforms.ReportProgress (100.0, "ACHIEVEMENT_ID_PLACEHOLDER", (bool success) => { });
                }
                
                if(points >= 5) {
                    this.managerScript.social_platforms.ReportDeath();
                }
                
                this.managerScript.social_platforms.ReportScore(points, "LEADERBOARD_SCORE_ID_PLACEHOLDER", (bool success) => { });
                this.managerScript.social_platforms.ReportScore((Time.time - time), "LEADERBOARD_TIME_ID_PLACEHOLDER", (bool success) => { });
                // Points, time and painted lines are reported before they are reset below, so this
                // order must stay.
                this.managerScript.social_platforms.ReportPainter(linesPainted);
                points = 0;
                time = 0f;
                linesPainted = 0;
                this.managerScript.advertisiment.ShowInterstitial();
                this.managerScript.analytics.LogScreen("Game over");
                this.managerScript.analytics.LogEvent("main","game","Game Over", 1);
            }
        }

        public void FreezeBall () {
            // Sleep and WakeUp pause and resume the body's simulation without changing its
            // kinematic setting.
            _rigidbody.Sleep ();
        }

        public void UnfreezeBall () {
            _rigidbody.WakeUp ();
        }

        private void Update () {
            if (runGame) {
                pointsObject.text = points.ToString ();

                // A press creates a new line object. DrawLine then follows the pointer in its own
                // Update until release, or until the pointer is over a Player-tagged collider.
                if (Input.GetMouseButtonDown (0)) {
                    GameObject newLine = new GameObject ("line_" + lineHolder.Count.ToString ());
                    if (parent != null) {
                        // Lines become children of the scrolling parent, and DrawLine offsets its
                        // points by how far that parent has moved since the line began.
                        newLine.transform.parent = parent.transform;
                    }
                    // AddComponent runs DrawLine.Awake at once, which adds the LineRenderer and
                    // EdgeCollider2D used below. The colour, thickness and material set here are
                    // applied on DrawLine's first Update.
                    DrawLine line = newLine.AddComponent<DrawLine> ();
                    line.SetManager (this);
                    line.SelColor = lineColor;
                    line.Thickness = lineThickness;
                    if (lineMaterial == null) {
                        line.LineMaterial = new Material (Shader.Find ("Sprites/Default"));
                    } else {
                        line.LineMaterial = lineMaterial;
                    }
                    if (SortingLayerName != string.Empty) {
                        newLine.GetComponent<Renderer> ().sortingLayerName = SortingLayerName;
                    }
                    lineHolder.Add (newLine);
                    newLine.GetComponent<EdgeCollider2D> ().sharedMaterial = linePhysicsMaterial;
                }

                // On release one line is counted. Then every line with fewer than two points, or
                // whose fade has finished, is destroyed and takes one back off the count. Example:
                // a tap with no drag adds 1, and its own line, which holds at most one point, is
                // removed, so the count is unchanged.
                if (Input.GetMouseButtonUp (0)) {
                    linesPainted++;
                    // Candidates are gathered first and removed afterwards, because changing
                    // lineHolder inside the foreach would throw.
                    List<GameObject> destroyPass = new List<GameObject> ();
                    foreach (GameObject go in lineHolder) {
                        DrawLine dl = go.GetComponent<DrawLine> ();
                        if (dl.ColliderPoints.Count < 2 || dl.CanRemove) {
                            destroyPass.Add (go);
                        }
                    }
                    while (destroyPass.Count > 0) {
                        lineHolder.Remove (destroyPass[0]);
                        Destroy (destroyPass[0]);
                        destroyPass.RemoveAt (0);
                        linesPainted--;
                    }
                }

                // CanRemove is set when DrawLine's fade ends, after a 3-second wait and a fade
                // that steps by deltaTime/13, so a released line lasts about 16 seconds.
                RemoveAfterTime ();
                isBallInView();
            }

        }

        /// <summary>
        /// The ball's renderer not being drawn by any camera counts as leaving the play area.
        /// </summary>
        private void isBallInView() {
            if (!_ballRenderer.isVisible) // if false
            {
                DeadlyTouch();
            }
        }

        private void RemoveAfterTime () {
            List<GameObject> destroyPass = new List<GameObject> ();
            foreach (GameObject go in lineHolder) {
                DrawLine dl = go.GetComponent<DrawLine> ();
                if (dl.CanRemove)
                {
                    destroyPass.Add (go);
                }
            }
            while (destroyPass.Count > 0) {
                lineHolder.Remove (destroyPass[0]);
                Destroy (destroyPass[0]);
                destroyPass.RemoveAt (0);
            }
        }

        void FixedUpdate () {
            if (runGame) {
                Vector3 pos = parent.transform.position;

                // points / 3000f is float division. Example: moving_speed 0.03 and 90 points give
                // 0.06 per step, and from 210 points the 0.1 cap applies.
                float movingSpeed = moving_speed + points / 3000f;
                speed = movingSpeed >= maxSpeed ? maxSpeed : movingSpeed;
                pos.y += speed;
                parent.transform.position = pos;
                // Example: y 30 above savedPos with multiplier 1.5 gives 20. Convert.ToInt32
                // rounds to nearest, ties to even.
                points = Convert.ToInt32 ((pos.y - savedPos) / pointsMultiplier);
            }
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, but the list is emptied at once.
        /// </summary>
        public void removeAllLines () {
            while (lineHolder.Count > 0) {
                Destroy (lineHolder[0]);
                lineHolder.RemoveAt (0);
            }
        }

        public void DeadlyTouch () {
            HandleGameOver ();
        }

        /// <summary>
        /// This also clears lines, moves the ball to a fixed world point, moves the camera to y 0
        /// and zeroes velocities. Sleep then WakeUp leaves the body awake but still, and
        /// StartNewGame freezes it afterwards.
        /// </summary>
        public void RespawnBall () {
            Rigidbody2D rb = ballObject.GetComponent<Rigidbody2D> ();
            removeAllLines ();
            ballObject.transform.position = new Vector3 (0, 3.8f, 0);
            Vector3 temp = mainCamera.transform.position;
            temp.y = 0.0f;
            mainCamera.transform.position = temp;
            rb.velocity = Vector2.zero;
            rb.angularVelocity = 0.0f;
            rb.Sleep ();
            rb.WakeUp ();
            // StartNewGame sets the parent's y to 0 first, so savedPos is 0 there and points start
            // from 0.
            savedPos = parent.transform.position.y;
        }
    }
}
