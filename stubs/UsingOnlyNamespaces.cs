// Stand-in for DOTween (DG.Tweening), EasyTouch (HedgehogTeam.EasyTouch), Snapdragon and Google2u: the game only has
// `using` lines for them, so each namespace holds one internal placeholder type.
namespace DG.Tweening { internal class Placeholder { } }
namespace HedgehogTeam.EasyTouch { internal class Placeholder { } }
namespace Snapdragon { internal class Placeholder { } }
namespace Google2u { internal class Placeholder { } }
