/*
 * Scales a sprite every frame so it spans a set fraction of an orthographic camera's view. Width
 * and height are divisors: 1 fills that axis, 2 fills half of it, and 0 leaves the axis at scale
 * 1.
 */
using UnityEngine;

namespace Game.GroundView {
    public class GroundSprite : MonoBehaviour {
        // Start is called before the first frame update
        public int width;
        public int height;
        void Start () {
            SpriteExtension.ResizeSpriteToScreen (gameObject, Camera.main, width, height);
        }

        // Update is called once per frame
        void Update () {
            SpriteExtension.ResizeSpriteToScreen (gameObject, Camera.main, width, height);
        }
    }

    public static class SpriteExtension {
        public static void ResizeSpriteToScreen (GameObject sprite, Camera camera, int fitToScreenWidth, int fitToScreenHeight) {
            SpriteRenderer sr = sprite.GetComponent<SpriteRenderer> ();
            if (sr == null) return;

            // Resetting to 1 first means an axis whose divisor is 0 ends at scale 1, because
            // sceneScale is read back from here.
            sprite.transform.localScale = new Vector3 (1f, 1f, 1f);

            var width = sr.sprite.bounds.size.x;
            var height = sr.sprite.bounds.size.y;

            var worldScreenHeight = camera.orthographicSize * 2.0f;
            // Example: an orthographicSize of 5 gives a view 10 units high, and on a 1920 by 1080
            // screen the width is 10 / 1080 * 1920, about 17.8 units.
            var worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

            var sceneScale = sprite.transform.localScale;

            if (fitToScreenWidth != 0)
                sceneScale.x = worldScreenWidth / width / fitToScreenWidth;

            if (fitToScreenHeight != 0)
                sceneScale.y = worldScreenHeight / height / fitToScreenHeight;

            sprite.transform.localScale = sceneScale;
        }
    }
}
