// Stand-in for DOTween (DG.Tweening.Plugins.Options): only here so that `using DG.Tweening.Plugins.Options;` compiles.
namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
    }
}
