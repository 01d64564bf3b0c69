// Stand-in for the DG.Tweening library: the scripts say "using DG.Tweening;" and call nothing from it.
namespace DG.Tweening { }
