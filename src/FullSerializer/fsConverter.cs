using System;

namespace FullSerializer
{
    /// <summary>
    /// Adds only CanProcess, through which each subclass declares the types it handles.
    /// </summary>
    public abstract class fsConverter : fsBaseConverter
    {
        /// <summary>
        /// Returns true if the converter can process the given type.
        /// </summary>
        public abstract bool CanProcess(Type type);
    }
}
