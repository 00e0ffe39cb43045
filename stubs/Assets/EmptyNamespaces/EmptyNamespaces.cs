// Stand-in for the namespaces of assets the scripts import but take nothing from (Easy Character
// Movement, Invector, Ultimate 4ADV, Mesh Combine Studio, A* Pathfinding, Opsive's Ultimate Character
// Controller, Standard Assets first person and cross-platform input, InitScript, GlobalDefine).
namespace ECM.Common { }
namespace ECM.Components { }
namespace Invector.vMelee { }
namespace Invector.vCharacterController.vActions { }
namespace Ultimate4ADV { }
namespace MeshCombineStudio { }
namespace InitScript { }
namespace GlobalDefine { }
namespace Pathfinding { }
namespace Opsive.UltimateCharacterController.Events { }
namespace Opsive.UltimateCharacterController.Utility { }
namespace Opsive.UltimateCharacterController.Game { }
namespace Opsive.UltimateCharacterController.Character.Abilities.Items { }
namespace Opsive.UltimateCharacterController.Character.Abilities.HitReactions { }
namespace SampleAssets.CrossPlatformInput { }
namespace UnityStandardAssets.Characters.FirstPerson { }
