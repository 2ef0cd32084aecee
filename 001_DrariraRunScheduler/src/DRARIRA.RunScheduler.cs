/*
 * Recreates the log file in the directory given as the first argument, replaces any scheduled task
 * of the same name with one that runs clientsetup.exe once, about three seconds from now, under
 * the account given in arguments 4 and 5, and starts it. It then polls once a second until the
 * task can no longer be found, an error occurs or the maximum run time in seconds has passed. The
 * task's exit code becomes the process exit code, and any exception while building or running the
 * task gives exit code 8.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using TaskScheduler;

namespace Drarira.RunScheduler
{
    class RunScheduler
    {
        static void Main(string[] args)
        {
            if (File.Exists(args[0] + "\\LogScheduler.txt"))
            {
                File.Delete(args[0] + "\\LogScheduler.txt");
            }
            StreamWriter log = File.CreateText(args[0] + "\\LogScheduler.txt");
            Scheduler ts = new Scheduler();
            try
            {
                ts.Tasks.Delete("DrariraInstall");
            }
            catch
            {
                // this is because there was not install task in the scheduler
                // so go ahead and create a new one.
            }
            try
            {
                Task t2 = ts.Tasks.NewTask("DrariraInstall");
                t2.ApplicationName = "clientsetup.exe";
                t2.Comment = "drarira client setup";
                t2.Creator = "sam carter";
                t2.Flags = TaskFlags.DeleteWhenDone;
                t2.Hidden = false;
                t2.MaxRunTime = new TimeSpan(2, 0, 0);
                // The copy lets the password at index 5 be masked in the log while the original
                // array still passes it to SetAccountInformation.
                string[] logged = (string[])args.Clone();
                if (logged.Length > 5)
                {
                    logged[5] = "****";
                }
                log.WriteLine("args=" + joinArray(logged, " ", 10));
                // With args[0]="C:\x", args[2]="a" and args[3]="b", this gives /MS a /CG b /L
                // "C:\x".
                t2.Parameters = "/MS "+ args[2] +" /CG "+ args[3] +" /L \""+ args[0] +"\"";
                log.WriteLine("t2.Parameters=" + t2.Parameters);
                t2.Priority = ProcessPriorityClass.High;
                t2.WorkingDirectory = args[0];
                t2.Triggers.Add(new RunOnceTrigger(DateTime.Now.AddSeconds(3)));
                t2.SetAccountInformation(args[4], args[5]);
                t2.Save();
                t2.Run();
                log.WriteLine("t2.ExitCode=" + t2.ExitCode.ToString());
                // The bound is the two-hour MaxRunTime in seconds, so at most 7200 one-second
                // polls; the DeleteWhenDone flag is what lets the lookup come back null.
                for (int i = 0; i < t2.MaxRunTime.TotalSeconds; i++)
                {
                    // if the task cannot be found anymore, it's done.
                    try
                    {
                        if (ts.Tasks["DrariraInstall"]==null)
                        {
                            break;
                        }
                        else
                        {
                            log.WriteLine("still alive");
                        }
                    }
                    catch (Exception ex)
                    {
                        log.WriteLine(ex.ToString());
                        break;
                    }
                    Thread.Sleep(1000);
                }
                log.WriteLine("t2.ExitCode=" + t2.ExitCode.ToString());
                Environment.ExitCode = t2.ExitCode;
            }
            catch (Exception ex)
            {
                log.WriteLine("Exception=" + ex.ToString());
                Environment.ExitCode = 8;
            }     
            log.Close();
            log.Dispose();
        }
        /// <summary>
        /// The limit check runs after an item is appended, so max+1 items are kept: max 10 keeps up
        /// to 11, and an empty array returns "".
        /// </summary>
        static string joinArray(string[] args, string seperator, int max)
        {
            int i = 0;
            string output = "";
            bool first = true;
            foreach (string s in args)
            {
                output = output + (first ? "" : seperator) + s;
                first = false;
                i++;
                if (i > max)
                {
                    break;
                }
            }
            return output;
        }
    }
}
