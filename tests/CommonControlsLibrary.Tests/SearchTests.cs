using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CommonControlsLibrary.Implementation;
using Xunit;

namespace CommonControlsLibrary.Tests
{
    public class SearchTests
    {
        [Fact]
        public void TheLocatorListsEachServerThatAnswersOnce()
        {
            using (var responder = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                int port = ((IPEndPoint)responder.Client.LocalEndPoint).Port;
                var thread = new Thread(() =>
                {
                    IPEndPoint client = null;
                    responder.Receive(ref client);
                    foreach (string answer in new[] { "CLINIC;4.2.0.1;8200", "garbage", "clinic;4.2.0.1;8200", "BRANCH;4.1.0.0;8300" })
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(answer);
                        responder.Send(bytes, bytes.Length, client);
                    }
                });
                thread.Start();

                var servers = ServerLocator.Find(IPAddress.Loopback, port, 1000);

                thread.Join();
                Assert.Equal(new[] { "CLINIC", "BRANCH" }, servers.Select(s => s.HostName).ToArray());
                Assert.Equal("8300", servers[1].Port);
                Assert.Equal("BRANCH (4.1.0.0)", servers[1].ToString());
            }
        }

        [Fact]
        public void TheBirthdayIntervalEndsAfterTheChosenSpan()
        {
            var helper = new AdvancedSearchDateHelper();
            var intervals = helper.GetListOfIntervals(1033);
            var birthday = new DateTime(2024, 3, 10);

            Assert.Equal(new[] { "On this day", "Within one week", "Within two weeks", "Within one month" }, intervals.ToArray());
            Assert.Equal(intervals[0], helper.GetDefaultInterval());
            Assert.Null(helper.GetIntervalEndDate(intervals[0], "10", "March", birthday));
            Assert.Equal(new DateTime(2024, 3, 17), helper.GetIntervalEndDate(intervals[1], "10", "March", birthday));
            Assert.Equal(new DateTime(2024, 3, 24), helper.GetIntervalEndDate(intervals[2], "10", "March", birthday));
            Assert.Equal(new DateTime(2024, 4, 10), helper.GetIntervalEndDate(intervals[3], "10", "March", birthday));
            Assert.Null(helper.GetIntervalEndDate(intervals[1], null, null, null));
        }

        [Fact]
        public void AListStillReportsChangesAfterAnAddRangeWhoseSourceFails()
        {
            var list = new ThreadSafeObservableCollection<string>();
            int events = 0;
            list.CollectionChanged += (sender, e) => events++;

            list.AddRange(FailingSource());
            list.Add("b");

            Assert.Equal(new[] { "a", "b" }, list.ToArray());
            Assert.Equal(1, events);
        }

        private static IEnumerable<string> FailingSource()
        {
            yield return "a";
            throw new IOException("source lost");
        }
    }
}
