/*
 * Extension methods that replace zero with 1 for decimal, int and double values, leaving every
 * other value, negatives included, unchanged.
 */
namespace QuavoLin
{
    public static class utility
    {
        public static decimal CheckZero(this decimal number)
        {
            return number == 0 ? 1 : number;
        }

        public static int CheckZero(this int number)
        {
            return number == 0 ? 1 : number;
        }

        public static double CheckZero(this double number)
        {
            return number == 0 ? 1 : number;
        }
        
    }
}
