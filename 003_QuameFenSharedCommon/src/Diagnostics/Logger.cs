using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace QuameFen.Shared.Common.Diagnostics
{
  // Logger Class for application general logging...i.e. to debug console.
  public class Logger
  {
    //******************
    // Public Methods
    // ***********************

    #region
    // Accessible List of all loggers.
    public static ConcurrentBag<ILogger> Loggers
    {
      get { return c_oLogger; }
      // Replacing the bag affects every later call. Setting it to null sends all output to the
      // Console.
      set { c_oLogger = value; }
    }

    // Trace Message
    public static void Trace(string message)
    {
      var bLogger = false;

      // Use Loggers if available...else Console...
      if (c_oLogger != null)
      {
        try
        {
          // One successful logger is enough to skip the Console. If a logger throws, the loggers
          // after it are skipped. The Console is used only when no logger has succeeded yet.
          foreach (var o in c_oLogger)
          {
            o.Trace($"{message}");
            bLogger = true;
          }
        }

        // Note we allow silent fail...since we can use the Console for logging it about this failure.
        catch (Exception)
        {
        }
      }

      // We didn't log..then use the Console.
      if (bLogger == false)
      {
        // An empty bag also ends up here.
        Console.WriteLine($"{message}");
      }
    }

    // Info Message
    public static void Info(string message)
    {
      var bLogger = false;

      // Use Loggers if available...else Console...
      if (c_oLogger != null)
      {
        try
        {
          // Same rule as Trace: the first exception stops the loop. Console output happens only if
          // nothing has logged yet.
          foreach (var o in c_oLogger)
          {
            o.Info($"{message}");
            bLogger = true;
          }
        }

        // Note we allow silent fail...since we can use the Console for logging it about this failure.
        catch (Exception)
        {
        }
      }

      // We didn't log..then use the Console.
      if (bLogger == false)
      {
        Console.WriteLine($"{message}");
      }
    }
    #endregion
    //***********************
    // Protected Members
    // **********************
    #region 
    // Data members...
    protected static ConcurrentBag<ILogger> c_oLogger = new ConcurrentBag<ILogger>();
    #endregion
  }
}
