/*
 * Holds two values of possibly different types in mutable First and Second properties.
 */
namespace Landetor.Business.Core.Placing.Objects
{
    public class Pair<T1, T2>
    {
        public T1 First { get; set; }
        public T2 Second { get; set; }

        public Pair()
        {

        }

        public Pair(T1 f, T2 s)
        {
            First = f;
            Second = s;
        }
    }
}
