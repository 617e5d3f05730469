/*
 * Checks proctor rules for a project. A rule ties a username and a ModelID to a directional share
 * of companies. FormatMomitorList joins the rule with the person's name and company.
 * ConvertMonitor filters score tuples by the companies in the matching rule's share. Update, the
 * cached read, look-up by model id and delete by project close the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TortaVia.NetTrmp.Common.Enums;
using Xunit;
using Monitor = TortaVia.NetTrmp.Common.BLL.Monitor.Monitor;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class MonitorTests
    {
        [Fact]
        public void ProctorRulesFormatAndFilterScores()
        {
            var east = TestData.AddCompany("East");
            var west = TestData.AddCompany("West");
            var proctor = TestData.AddPerson(east, "Proctor");
            var project = Guid.NewGuid();
            var rule = new Model.Monitor.Monitor
            {
                MonitorID = Guid.NewGuid(), ProjID = project, Username = proctor.Username, ModelID = 1, DelSign = 0,
                Directional = DirectShareTests.Share(DirectionalType.company, east), AddTime = DateTime.Now
            };
            Assert.True(Monitor.Add(rule));

            // Searching by the new project id finds exactly the one rule, and formatting gives one
            // entry with the rule id, username, name and company.
            var formatted = Assert.Single(Monitor.FormatMomitorList(Monitor.Search<Model.Monitor.Monitor>(ProjID: project)));
            Assert.Equal((rule.MonitorID, proctor.Username, "Proctor", east, "East"), (formatted.monitorId, formatted.id, formatted.name, formatted.companyId, formatted.companyName));
            var scores = new List<Tuple<string, string, string, string, int, double>>
            {
                Tuple.Create("a", "A", east, "East", 1, 90.0),
                Tuple.Create("b", "B", west, "West", 1, 80.0),
            };
            // With "isTrue" and model 1, only scores whose company (the third item) lies under the
            // share pass, so "a" stays and "b" from West drops. Model 2 has no rule, so nothing
            // passes. "isFalse" returns both scores unfiltered.
            Assert.Equal(new[] { "a" }, Monitor.ConvertMonitor("isTrue", project, proctor.Username, 1, scores).Select(t => t.Item1));
            Assert.Empty(Monitor.ConvertMonitor("isTrue", project, proctor.Username, 2, scores));
            Assert.Equal(2, Monitor.ConvertMonitor("isFalse", project, proctor.Username, 1, scores).Count);
            // a score counts once, when its company is one of the share's or below one, not when its id only contains one
            var desk = TestData.AddCompany("Desk", east);
            Assert.True(Monitor.Add(new Model.Monitor.Monitor
            {
                MonitorID = Guid.NewGuid(), ProjID = project, Username = proctor.Username, ModelID = 3, DelSign = 0,
                Directional = DirectShareTests.Share(DirectionalType.company, east + "|" + desk)
            }));
            scores.Add(Tuple.Create("c", "C", desk + ":01", "Desk", 1, 70.0));
            // This company id only starts with east's id text and is not below it, so "d" is
            // rejected. "c", whose id extends desk's with ":01", is kept.
            scores.Add(Tuple.Create("d", "D", east + "9", "Lookalike", 1, 60.0));
            Assert.Equal(new[] { "a", "c" }, Monitor.ConvertMonitor("isTrue", project, proctor.Username, 3, scores).Select(t => t.Item1));

            rule.ModelID = 2;
            rule.Editor = "admin";
            // After the update the rule carries ModelID 2, so GetModel with project and model 2
            // finds it. The cached read already shows the new Editor.
            Assert.True(Monitor.Update(rule));
            Assert.Equal("admin", Monitor.GetModelByCache(rule.MonitorID).Editor);
            Assert.NotNull(Monitor.GetModel(rule.MonitorID, project, 2));
            // Delete takes the project id and removes the project's rules, so GetModel by rule id
            // returns null.
            Assert.True(Monitor.Delete(project));
            Assert.Null(Monitor.GetModel(rule.MonitorID));
        }
    }
}
