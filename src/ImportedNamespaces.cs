// Compiling, empty-bodied signatures of the missing surface that src/ uses: shapes only, no behaviour.
namespace DG.Tweening { }
namespace DG.Tweening.Core { }
namespace DG.Tweening.Plugins.Options { }
namespace SimpleJSON { }
namespace MyJson { }
namespace MyTools { }
namespace VR { }
namespace PIUI { }
namespace PIDirector { }
namespace PIShare { }
namespace DecodeMethod { }
namespace DecoderMsg { }
namespace U3dPlugin.AndroidPluginInterface { }
namespace CustomExtension { }
namespace UnityEngine.NovelQuickTask { }
