/*
 * Drives the contact form of the phone app through text commands, each returning the rendered
 * screen, and checks field validation, the confirmation step and the SMS the app writes to
 * standard output.
 */
using System;
using System.IO;
using System.Linq;
using static Songbook.Phone.Tests.TestPhone;

namespace Songbook.Phone.Tests
{
    public class ContactTests
    {
        private static string Field(string screen, string placeholder)
        {
            // The one screen line for a field, its placeholder followed by the error if any;
            // Single fails on none or several.
            return screen.Split('\n').Single(l => l.StartsWith("{" + placeholder));
        }

        [Fact]
        public void ContactFormChecksAndSendsTheSms()
        {
            var phone = Start("98i");
            phone.Do("tap Contact Us");
            phone.Do("back");
            // Opening the form a second time, after back, still shows the category drop-down.
            Assert.Contains("drop-down: <Invalid Song> Song request Other", phone.Do("tap Contact Us"));

            // An empty send marks each required field.
            string shown = phone.Do("tap SEND MESSAGE");
            Assert.Equal("{Name: (Name)} ! Name is required", Field(shown, "Name"));
            Assert.Equal("{Email Address: (Email Address)} ! Email is required", Field(shown, "Email"));
            Assert.Equal("{Describe your problem here: (Describe your problem here)} ! Message is required", Field(shown, "Describe"));
            Assert.Equal("{Name: Ann}", Field(phone.Do("type name = Ann"), "Name"));
            phone.Do("type email = ann.example.com");
            Assert.Equal("{Email Address: ann.example.com} ! Invalid email", Field(phone.Do("tap SEND MESSAGE"), "Email"));
            phone.Do("type email = ann@example.com");
            phone.Do("type describe = Please add Waterloo");
            phone.Do("pick Song request");
            Assert.Contains("Send Message", phone.Do("tap SEND MESSAGE"));
            // Cancel in the confirmation returns to the form, and the next send asks again.
            Assert.Contains("Contact Us", phone.Do("tap Cancel"));
            phone.Do("tap SEND MESSAGE");

            TextWriter output = Console.Out;
            var sms = new StringWriter();
            // The SMS goes to standard output; the writer is restored in finally, so a failing
            // send cannot leave it redirected.
            Console.SetOut(sms);
            try { shown = phone.Do("tap Send"); }
            finally { Console.SetOut(output); }
            // Body lines: the name after a prefix, the email, then the chosen category before the
            // message.
            Assert.Equal("sms to +10000000000:\nUser: Ann\nann@example.com\nSong request: Please add Waterloo\n", sms.ToString().Replace("\r", ""));
            Assert.Contains("== Premiere 98i ==", shown);
            Assert.DoesNotContain("popup", shown);
        }

        /// <summary>
        /// A display name with angle brackets and a missing domain are refused; a domain with no
        /// dot is accepted.
        /// </summary>
        [Theory]
        [InlineData("Ann <ann@example.com>", true)]
        [InlineData("ann@", true)]
        [InlineData("ann@example", false)]
        public void EmailMustBeABareAddress(string email, bool refused)
        {
            var phone = Start("98i");
            phone.Do("tap Contact Us");
            phone.Do("type name = Ann");
            phone.Do("type describe = Hi");
            phone.Do("type email = " + email);
            string shown = phone.Do("tap SEND MESSAGE");
            Assert.Equal(refused, shown.Contains("! Invalid email"));
            Assert.Equal(!refused, shown.Contains("Send Message"));
        }
    }
}
