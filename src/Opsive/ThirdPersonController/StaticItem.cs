/*
 * Declares an Item subtype that adds no members of its own.
 */
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class StaticItem : Item
    {

    }
}
