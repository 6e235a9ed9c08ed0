// Stand-in for the Cartoon FX Remaster package (CartoonFX): the floating battle text effect. Nothing is drawn; the
// effect ends at once, as the real one removes itself when its particles are done.
namespace CartoonFX
{
    public class CFXR_ParticleText_Runtime : UnityEngine.MonoBehaviour
    {
        public void GenerateText(string text) => Destroy(gameObject);
    }
}
