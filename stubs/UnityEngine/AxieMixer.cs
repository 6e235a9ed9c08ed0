// Stand-in for the Sky Mavis Axie Mixer packages (SkyMavis.AxieMixer, Axie8BitUnity.AxieUnity), the axie renderers:
// the scripts import the namespaces and take nothing from them; a namespace exists in a referenced assembly only
// through a type in it. Nothing is drawn.
namespace SkyMavis.AxieMixer
{
    static class Mixer
    {
    }
}

namespace Axie8BitUnity.AxieUnity
{
    static class Axie8BitRenderer
    {
    }
}
