// Stand-in for the CommonMsg message assembly: the operation-type enum and its wire codes.
namespace CommonMsg
{
    public enum OperationType
    {
        NONE = 0,
        ADD = 1,
        REMOVE = 2,
        RENAME_OBJECT = 3,
        MOVE_OBJECT = 4,
        COPY_OBJECT = 5,
        SET_PROPERTIES = 6,
        CLEAR_ACL = 7
    }

    public static class OptType
    {
        public const int NONE = 0;
        public const int ADD = 1;
        public const int REMOVE = 2;
        public const int RENAME_OBJECT = 3;
        public const int MOVE_OBJECT = 4;
        public const int COPY_OBJECT = 5;
        public const int SET_PROPERTIES = 6;
        public const int CLEAR_ACL = 7;
    }
}
