/*
 * Equality comparer for SoundType that matches equal values and hashes each one to its integer
 * value.
 */
using System.Collections.Generic;

public class SoundTypeComparer : IEqualityComparer<SoundType> {


    public SoundTypeComparer() {
    }


    public bool Equals (SoundType x, SoundType y) {
        return x == y;
    }

    public int GetHashCode (SoundType x) {
        return (int)x;
    }
}
