// Imported by UIDaojishi, UILaizi and TeachAni; they hold nothing those files use.
namespace AssemblyCSharp
{
}

namespace Assets.Script.Common
{
}
