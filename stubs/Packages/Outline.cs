// Stand-in for the outline effect package (cakeslice.Outline). Plain: an outline is drawing only.
namespace cakeslice
{
    public class Outline : UnityEngine.MonoBehaviour
    {
        public void RemoveOutline() => enabled = false;
    }
}
