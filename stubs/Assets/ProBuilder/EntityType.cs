// Stand-in for ProBuilder 2's EntityType (ProBuilder2.Common), read by the game's pb_Entity.
namespace ProBuilder2.Common
{
    public enum EntityType { Detail, Occluder, Trigger, Collider, Mover }
}
