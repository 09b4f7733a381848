/*
 * Empty subclass of CommonSmallLotteryConfig adding no fields or behaviour of its own.
 */
using Lorbebex;

public class HonourBoxConfig : CommonSmallLotteryConfig
{
}
