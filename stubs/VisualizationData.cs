// Stand-in for XNA's VisualizationData, which MonoGame's MediaPlayer does not offer: it holds no
// frequency data, so the music's loudness reads as 0.
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Media
{
    public class VisualizationData
    {
        public ReadOnlyCollection<float> Frequencies { get; } = new ReadOnlyCollection<float>(new float[0]);
    }
}
