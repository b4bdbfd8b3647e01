// Stand-in for DOTween (DG.Tweening.Core): the setter delegate that DOTween.To writes through.
namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);
}
