namespace FullSerializer
{
    /// <summary>
    /// Global/common serializer settings.
    /// </summary>
    public static class fsGlobalConfig
    {
        /// <summary>
        /// Should serialized JSON member names be case sensitive? This defaults to true.
        /// </summary>
        public static bool IsCaseSensitive = true;

        /// <summary>
        /// Should exceptions thrown inside property getters or setters be allowed to propagate upwards,
        /// or should we suppress them? Allowing them to propagate is useful for debugging, but will prevent
        /// serialization from functioning since serializers should never throw an exception. Defaults to true,
        /// but you want to set it to false when running in production.
        /// </summary>
        public static bool AllowInternalExceptions = true;

        /// <summary>
        /// The prefix used for serializing internal data members.
        /// </summary>
        public static string InternalFieldPrefix = "$";
    }
}
