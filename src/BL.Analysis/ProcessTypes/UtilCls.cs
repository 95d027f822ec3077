using System;
namespace BL.Analysis.ProcessTypes
{
    public class UtilCls
    {
        /// <summary>
        /// Resizes the source array to the new size, keeping the elements that fit.
        /// </summary>
        /// <param name="oldArray">System.Array object, contains source arrary.</param>
        /// <param name="newSize">int object, contains new size.</param>
        /// <returns>System.Array object, contains converted data.</returns>
        public Array ResizeArray(Array oldArray, int newSize)
        {
            int oldSize = oldArray.Length;
            // Uses the runtime element type, so a string[] source gives a string[] result.
            Type elementType = oldArray.GetType().GetElementType();
            Array newArray = Array.CreateInstance(elementType, newSize);
            // Growing 3 to 5 copies three and leaves two defaults; shrinking 5 to 3 keeps the
            // first three.
            int preserveLength = Math.Min(oldSize, newSize);
            if (preserveLength > 0)
            {
                Array.Copy(oldArray, newArray, preserveLength);
            }
            return newArray;
        }
    }
}
