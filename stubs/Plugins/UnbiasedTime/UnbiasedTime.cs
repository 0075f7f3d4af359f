// Stand-in for the UnbiasedTime plug-in (not available here): the time the player cannot bias by changing the device clock; here the system clock.
using System;

public class UnbiasedTime
{
    static UnbiasedTime instance;

    public static UnbiasedTime Instance
    {
        get
        {
            if (null == instance)
            {
                instance = new UnbiasedTime();
            }
            return instance;
        }
    }

    public DateTime Now()
    {
        return DateTime.Now;
    }
}
