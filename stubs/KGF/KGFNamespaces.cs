// Stand-in for the KGF map kit's namespaces, which EnemyAi.cs names in its using lines.
namespace KGF
{
}

namespace KGFUtils.Settings
{
}

namespace GUIExtension
{
}
