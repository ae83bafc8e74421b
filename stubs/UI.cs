// Stand-in for Unity's UI text (UnityEngine.UI.Text): it holds the string and draws nothing.
namespace UnityEngine.UI {
    public class Text : Component {
        public string text = "";
    }
}
