/*
 * Tests StatusChecker, which combines named boolean StatusItems into one Status that is true only
 * while every item is true. It raises an event for each added, changed or deleted item and for
 * each flip of the overall status. The other tests cover the exceptions for unknown, duplicate and
 * empty names and the round trip through the XElement property.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using MeldeVik;
using Xunit;

namespace Components.Tests
{
    public class StatusCheckerTests
    {
        [Fact]
        public void Status_is_true_only_when_every_item_is_and_events_tell_each_change()
        {
            StatusChecker sc = new StatusChecker { DefaultStatus = true };
            List<string> events = new List<string>();
            sc.ItemAdded += (s, e) => events.Add("added " + e.Item.Name);
            sc.ItemChanged += (s, e) => events.Add("changed " + e.Item.Name);
            sc.ItemDeleted += (s, e) => events.Add("deleted " + e.Item.Name);
            sc.StatusChanged += (s, e) => events.Add("status " + sc.Status);

            Assert.True(sc.Status);
            sc.Add("Length", true);
            // Added without a value, Characters takes DefaultStatus, which is true here, so no
            // status event follows.
            sc.Add("Characters");
            sc.Add(new StatusItem("Name", false));
            Assert.False(sc.Status);
            sc["Name"] = true;
            Assert.True(sc.Status);
            sc["Length"] = false;
            // Setting the value an item already has raises nothing; the list shows a single
            // changed Length.
            sc["Length"] = false;
            sc.Delete("Length");
            Assert.True(sc.Status);
            // Assigning Status writes it to every item: each item that changes raises ItemChanged,
            // and StatusChanged fires once, after Characters turns false.
            sc.Status = false;
            Assert.False(sc["Characters"]);

            // the baseline was taken before DefaultStatus was set, so the first check reports true
            Assert.Equal(new[] {
                "added Length", "status True", "added Characters", "added Name", "status False",
                "changed Name", "status True", "changed Length", "status False",
                "deleted Length", "status True",
                "changed Characters", "status False", "changed Name" }, events);
        }

        [Fact]
        public void Unknown_duplicate_and_empty_names_throw_StatusCheckerException()
        {
            StatusChecker sc = new StatusChecker();
            sc.Add("a", true);

            Assert.Throws<StatusCheckerException>(() => sc["b"]);
            Assert.Throws<StatusCheckerException>(() => sc["b"] = true);
            Assert.Throws<StatusCheckerException>(() => sc.Add("a"));
            // Deleting an item the checker doesn't hold throws as well.
            Assert.Throws<StatusCheckerException>(() => sc.Delete(new StatusItem("b")));
            Assert.Throws<StatusCheckerException>(() => new StatusItem(""));
            StatusItem unnamed = new StatusItem();
            // An item made without a name can't be added, and the exception carries that very
            // item.
            Assert.Same(unnamed, Assert.Throws<StatusCheckerException>(() => sc.Add(unnamed)).Item);
        }

        [Fact]
        public void XElement_carries_name_and_items_into_another_checker()
        {
            StatusChecker sc = new StatusChecker { Name = "Form1" };
            sc.Add("a", true);
            sc.Add("b", false);
            XElement x = sc.XElement;
            Assert.Equal("<StatusChecker><Name>Form1</Name><StatusItem><Name>a</Name><Status>true</Status></StatusItem>"
                + "<StatusItem><Name>b</Name><Status>false</Status></StatusItem></StatusChecker>", x.ToString(SaveOptions.DisableFormatting));

            // Assigning XElement restores the name and every item, and Status is then derived from
            // them: false, because b is false.
            StatusChecker copy = new StatusChecker { XElement = x };
            Assert.Equal("Form1", copy.Name);
            Assert.True(copy["a"]);
            Assert.False(copy.Status);
        }
    }
}
