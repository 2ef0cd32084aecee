// Stand-in for the TaskScheduler library, which wraps the Windows Task Scheduler that these
// machines lack. It holds only the members RunScheduler calls. Save registers a task with its
// Scheduler in this process; Run starts ApplicationName from WorkingDirectory at once. The account
// and the trigger are kept, but no user is switched and no trigger fires.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace TaskScheduler
{
    [Flags]
    public enum TaskFlags
    {
        DeleteWhenDone = 2
    }

    public class RunOnceTrigger
    {
        public DateTime StartTime;

        public RunOnceTrigger(DateTime startTime)
        {
            StartTime = startTime;
        }
    }

    public class Scheduler
    {
        public TaskList Tasks = new TaskList();
    }

    public class TaskList
    {
        // Synchronized: a task that deletes itself when done leaves from its program's exit thread.
        internal Hashtable tasks = Hashtable.Synchronized(new Hashtable());

        public Task this[string name]
        {
            get { return (Task)tasks[name]; }
        }

        public Task NewTask(string name)
        {
            return new Task(this, name);
        }

        public void Delete(string name)
        {
            if (!tasks.ContainsKey(name))
            {
                throw new ArgumentException("There is no task named " + name);
            }
            tasks.Remove(name);
        }
    }

    public class Task
    {
        private TaskList list;
        private string name;
        public string ApplicationName, Parameters, WorkingDirectory, Comment, Creator, AccountName;
        public TaskFlags Flags;
        public bool Hidden;
        public TimeSpan MaxRunTime;
        public ProcessPriorityClass Priority = ProcessPriorityClass.Normal;
        public List<RunOnceTrigger> Triggers = new List<RunOnceTrigger>();
        public volatile int ExitCode;

        internal Task(TaskList list, string name)
        {
            this.list = list;
            this.name = name;
        }

        public void SetAccountInformation(string accountName, string password)
        {
            AccountName = accountName;
        }

        public void Save()
        {
            list.tasks[name] = this;
        }

        public void Run()
        {
            Process process = new Process();
            process.StartInfo = new ProcessStartInfo(Path.Combine(WorkingDirectory, ApplicationName), Parameters);
            process.StartInfo.WorkingDirectory = WorkingDirectory;
            process.StartInfo.UseShellExecute = false;
            process.EnableRaisingEvents = true;
            process.Exited += delegate
            {
                ExitCode = process.ExitCode;
                if ((Flags & TaskFlags.DeleteWhenDone) != 0)
                {
                    list.tasks.Remove(name);
                }
            };
            process.Start();
            try
            {
                process.PriorityClass = Priority;
            }
            catch (Exception)
            {
                // the program has already ended, or this user may not raise its priority.
            }
        }
    }
}
