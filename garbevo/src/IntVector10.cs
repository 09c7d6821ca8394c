/*
 * Bundles ten integers into a value type with one field per position, filled in order from an
 * argument array.
 */
namespace garbevo
{
    internal struct IntVector10
    {
        /// <summary>
        /// Needs at least ten values: a shorter array throws IndexOutOfRangeException at the first
        /// missing index, and anything past index 9 is ignored.
        /// </summary>
        internal IntVector10(params int[] values)
        {
            this.Slot0 = values[0];
            this.Slot1 = values[1];
            this.Slot2 = values[2];
            this.Slot3 = values[3];
            this.Slot4 = values[4];
            this.Slot5 = values[5];
            this.Slot6 = values[6];
            this.Slot7 = values[7];
            this.Slot8 = values[8];
            this.Slot9 = values[9];
        }

        internal int Slot0;
        internal int Slot1;
        internal int Slot2;
        internal int Slot3;
        internal int Slot4;
        internal int Slot5;
        internal int Slot6;
        internal int Slot7;
        internal int Slot8;
        internal int Slot9;
    }
}
