/*
 * Holds three mutable float coordinates that the constructor sets together and that can be changed
 * freely afterward.
 */
namespace NordeRen.Scripts.FightHandler
{
    public class FightVector
    {
        public float x;
        public float y;
        public float z;
        
        public FightVector(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }
    }
}
