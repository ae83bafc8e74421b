using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.KTB2 {
    /// <summary>
    /// One stroke. GameManager adds this during a press, so Awake runs inside AddComponent, before
    /// SelColor, Thickness and LineMaterial are set. The first Update applies them.
    /// </summary>
    public class DrawLine : MonoBehaviour {
        public List<Vector2> ColliderPoints;
        public Color SelColor;
        public float Thickness;
        public Material LineMaterial;
        

        private LineRenderer _line;
        private EdgeCollider2D _edCol;
        private bool _isMousePressed;
        private List<Vector3> _pointsList;
        private Vector3 _mousePos;
        private float _startPos;
        private bool _justCreated = true;
        public bool CanRemove;
        private bool _doneLine;

        private GameManager manager;

        private void Awake () {
            _line = gameObject.AddComponent<LineRenderer> ();
            _edCol = gameObject.AddComponent<EdgeCollider2D> ();
            // An EdgeCollider2D needs at least two points, so it stays off until the stroke has
            // two.
            _edCol.enabled = false;

            _line.numPositions = 0;
            _line.startColor = SelColor;
            _line.endColor = SelColor;
            _line.useWorldSpace = false;
            _isMousePressed = false;
            _pointsList = new List<Vector3> ();
            ColliderPoints = new List<Vector2> ();
        }

        public void SetManager (GameManager manager) {
            this.manager = manager;
        }

        /// <summary>
        /// Waits 3 s of scaled time, then fades alpha over aTime seconds. Both stall while
        /// Time.timeScale is 0. Fading from alpha 1 with aTime 13, the line stops colliding at
        /// alpha 0.1 (t 0.9, about 11.7 s in), and CanRemove is set about 16 s after release.
        /// </summary>
        private IEnumerator FadeTo (float aValue, float aTime) {
            yield return new WaitForSeconds (3);
            float alpha = SelColor.a;
            for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime) {
                float newAlpha = Mathf.Lerp (alpha, aValue, t);
                Color newColor = new Color (SelColor.r, SelColor.g, SelColor.b, newAlpha);
                _line.startColor = newColor;
                _line.endColor = newColor;
                if (newAlpha <= 0.1f && !CanRemove) {
                    _edCol.enabled = false;
                }
                yield return null;
            }
            CanRemove = true;
        }

        private void Update () {
            // Once the pointer is released or touches the ball, the stroke is closed and never
            // takes input again.
            if (_doneLine) {
                return;
            }

            if (_justCreated) {
                _justCreated = false;
                _isMousePressed = true;
                _line.startWidth = Thickness;
                _line.endWidth = Thickness;
                _line.material = LineMaterial;
                _line.numPositions = 0;
                _pointsList.RemoveRange (0, _pointsList.Count);
                _line.startColor = SelColor;
                _line.endColor = SelColor;
                _startPos = transform.parent.position.y;
            } else if (Input.GetMouseButtonUp (0)) {
                _isMousePressed = false;
                _doneLine = true;
                StartCoroutine (FadeTo (0, 13f)); // fade the line for 13 seconds and the line will be removed
            }


            // While runGame is false nothing is drawn, but the stroke stays open.
            if (_isMousePressed && manager.runGame) { //draws as long as the mouse is pressed

                RaycastHit2D rayHit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector2.zero);
                // A raycast with zero direction tests only the point under the pointer. Hitting
                // the ball closes the stroke, but that point is still added below.
                if (rayHit.collider != null && rayHit.collider.transform.tag == "Player") {
                    _isMousePressed = false;
                    _doneLine = true;
                    StartCoroutine (FadeTo (0, 13f)); // fade the line for 13 seconds and the line will be removed
                }

                _mousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
                _mousePos.z = transform.parent.position.z; //we have to update the z because it is not sync with the layer or the main object that is moving
                // Example: the stroke began with the parent at y 0, the parent is now at 2, and
                // the pointer is at world y 5. The stored value is 3, which the moved parent puts
                // back at 5.
                _mousePos.y -= transform.parent.position.y - _startPos; // because the line has to follow the object we have to move the child the same as the parent
                // Exact duplicates are skipped, so holding the pointer still adds nothing.
                if (!_pointsList.Contains (_mousePos)) { // if the line point does not exist already 
                    _pointsList.Add (_mousePos);
                    ColliderPoints.Add (new Vector2 (_mousePos.x, _mousePos.y));
                    if (ColliderPoints.Count >= 2) {
                        _edCol.points = ColliderPoints.ToArray ();
                        _edCol.enabled = true;
                    }
                    _line.numPositions = _pointsList.Count; //adds a new position to the line
                    _line.SetPosition (_pointsList.Count - 1, _pointsList[_pointsList.Count - 1]); //sets the position of the newest index
                }
            }

        }
    }
}
