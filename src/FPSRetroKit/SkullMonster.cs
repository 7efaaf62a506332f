/*
 * An Enemy subclass that adds no members of its own.
 */
namespace FPSRetroKit
{
    public class SkullMonster : Enemy
    {
        
    }
}
