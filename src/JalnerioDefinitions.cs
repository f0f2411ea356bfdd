/*
 * Declares enums with explicit integer values for LED state, item parameter IDs and LED priority
 * levels.
 */
namespace RalteDor {
    public enum LED_STATE
    {
        IGNORE = -1,
        OFF = 0,
        ON = 1,
    }

    public enum ITM_PARAM_ID
    {
        FS_ITM_ID_EMPTY = 0,
        FS_ITM_ID_SPEED = 1,
        /// <summary>
        /// 65535 is the largest unsigned 16-bit value.
        /// </summary>
        FS_ITM_ID_UNSUBSCRIBE = 65535
    };

    public enum LED_PRIORITY {
        LOW = 0,
        NORMAL = 1,
        IMPORTANT = 2,
        CRITICAL = 3,
        MAX = 4
    };
}
