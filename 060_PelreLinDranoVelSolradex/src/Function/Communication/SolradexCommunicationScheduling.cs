using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PelreLin.DranoVel.Solradex.Function.Communication
{
    /*
        SolradexCommunicationScheduling
    */
    // 스케줄링 작업 항목.
    public class SchedulingJob
    {
        private WaitCallback function; // MS 제공. Execute(); 수행할 함수 형식 원형.
        private Object parameter;      // 함수 호출 시에 넘겨질 인수.

        // 생성자.
        public SchedulingJob()
        {
        }

        public SchedulingJob(WaitCallback action, Object argument)
        {
            function = action;
            parameter = argument;
        }

        // 큐에 있는 작업 수행(함수 호출).
        public void Execute()
        {
            // 큐에 들어있는 함수 수행.
            function(parameter);
        }
    }

    // 스케줄링 서비스 클래스.
    public class SolradexCommunicationScheduling
    {
        private const int THREAD_MAX_WAITING_TIME = 3000;   // 스레드 작업 최대 대기시간.
        private Thread schedulingThread;                    // 스레드 생성.
        private List<SchedulingJob> jobQueue;               // 스케줄링 큐 목록.
        private ManualResetEvent enqueueNotify;             // 이벤트(통지) - MS 제공.
        private bool stop;                                  // 스레드 종료요청 플래그.
        private bool cancel;                                // 큐 작업 취소요청 플래그.

        // 생성자.
        public SolradexCommunicationScheduling()
        {
            stop = false;
            cancel = false;
            jobQueue = new List<SchedulingJob>();
            enqueueNotify = new ManualResetEvent(false); // 초기상태 신호 받지 않은 수동 리셋 event
            schedulingThread = new Thread(new ThreadStart(ExecuteJob));
            // A background thread does not keep the process alive, so queued jobs can be lost when
            // the application exits.
            schedulingThread.IsBackground = true;
            schedulingThread.Start();
        }

        // 소멸자.
        public void Dispose()
        {
            // Disposing lets the queued jobs finish instead of cancelling them.
            Stop(false);
        }

        // 공개함수.
        public bool AddJob(WaitCallback callback)
        {
            return AddJob(callback, null);
        }

        public bool AddJob(WaitCallback callback, Object parameter)
        {
            // 중지요청에 의해 정지.
            if (stop == true || cancel == true)
            {
                // Once Stop or Cancel has been requested, new jobs are refused and false is
                // returned.
                return false;
            }

            SchedulingJob job = new SchedulingJob(callback, parameter);
            lock (jobQueue)
            {
                jobQueue.Add(job); // 작업항목 큐에 추가.
            }
            // The signal is sent only after the job is in the list, so the worker never wakes to
            // find it missing.
            enqueueNotify.Set(); // 신호를 보낸다.

            return true;
        }

        // 큐 작업 종료 요청 함수.
        public void Stop()
        {
            Stop(false);
        }

        // 큐 작업을 취소하고 스레드를 강제 종료시킨다.
        public void Cancel()
        {
            Stop(true);
        }

        // 큐 작업 종료 요청 함수.
        public void Stop(bool cancelQueueItem)
        {
            // Once the worker has ended this returns at once, without setting the flags or waiting
            // for it.
            if (schedulingThread.IsAlive == false)
            {
                // 모든 큐 작업 종료.
                return;
            }

            stop = true;
            // True makes the worker quit after the job it is running, leaving the rest of the list
            // unexecuted.
            cancel = cancelQueueItem;

            enqueueNotify.Set(); // 신호를 보낸다.

            // This blocks until the worker ends, so it must not be called from inside a job.
            schedulingThread.Join();
        }

        // 동기 블럭을 통한 작업 수행 함수.
        private void ExecuteJob()
        {
            // 중지요청이 들어오거나 또는 큐 작업취소 요청이 들어올 때까지 반복.
            while (true)
            {
                // The worker waits up to THREAD_MAX_WAITING_TIME (3000 ms) for a signal, then
                // checks again.
                if (jobQueue.Count > 0)
                {
                    // 중지요청이 들어오지 않았고 MAX 대기 시간 동안에 enqueueNotify가 신호를 받아 true가 리턴됐을 경우에 진입.
                    while (true)
                    {
                        SchedulingJob job = null;

                        // 스레드 작업 영역 지정.
                        lock (jobQueue)
                        {
                            // Queue의 첫 번째 Job을 꺼낸다.
                            job = jobQueue.First();
                            // Queue에서 첫 번째 Job을 제거한다.
                            jobQueue.RemoveAt(0);
                        }

                        if (job != null)
                        {
                            try
                            {
                                // Any exception is absorbed so later jobs still run. This includes
                                // the null call from a job made with the empty constructor.
                                job.Execute();
                            }
                            catch (Exception)
                            {
                                // 작업 수행 중 오류.
                            }

                            // 큐 작업 취소요청.
                            if (cancel == true)
                            {
                                // Cancel is checked only between jobs, so a running job always
                                // finishes first.
                                break;
                            }
                        }

                        if (jobQueue.Count == 0)
                        {
                            // 큐에 들어온 작업 모두 수행.
                            break;
                        }
                    }
                }

                // 중지 요청, &&, 작업강제 중지요청.
                if (stop == true || cancel == true)
                {
                    // 스레드 종료.
                    break;
                }

                if (enqueueNotify.WaitOne(THREAD_MAX_WAITING_TIME, true) == true)
                {
                    enqueueNotify.Reset();
                }
            } // while (true).
        }
    }
}
