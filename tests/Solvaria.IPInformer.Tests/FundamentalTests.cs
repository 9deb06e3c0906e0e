/*
 * Tests the two Fundamental rules the rest of the library depends on. Utility.Encrypt and
 * Utility.Decrypt must round-trip a password and refuse an empty one. Each InformOptionProperty
 * string property must trim what it is given and refuse null, empty or blank input.
 */
using System;
using System.Reflection;
using Solvaria.IPInformer.Fundamental;
using Xunit;

namespace Solvaria.IPInformer.Tests
{
	public class FundamentalTests
	{
		[Fact]
		public void EncryptThenDecryptGivesTheOriginalBack()
		{
			string encrypted = Utility.Encrypt("p@ss word");

			Assert.NotEqual("p@ss word", encrypted);
			Assert.Equal("p@ss word", Utility.Decrypt(encrypted));
		}

		[Fact]
		public void EncryptAndDecryptRefuseAnEmptyString()
		{
			Assert.Throws<ArgumentNullException>(() => Utility.Encrypt(""));
			Assert.Throws<ArgumentNullException>(() => Utility.Decrypt(""));
		}

		[Theory]
		[InlineData(nameof(InformOptionProperty.ReceiverInbox))]
		[InlineData(nameof(InformOptionProperty.SmtpServerAddress))]
		[InlineData(nameof(InformOptionProperty.UserName))]
		[InlineData(nameof(InformOptionProperty.EncryptedPassword))]
		[InlineData(nameof(InformOptionProperty.SenderOutbox))]
		public void OptionFieldIsTrimmedAndRefusedWhenEmptyOrBlank(string field)
		{
			InformOptionProperty options = new InformOptionProperty();
			PropertyInfo property = typeof(InformOptionProperty).GetProperty(field);

			property.SetValue(options, "  value ");
			Assert.Equal("value", property.GetValue(options));

			foreach (string empty in new[] { null, "", "  " })
			{
				// The setter is called through reflection, so its ArgumentNullException comes back
				// wrapped in a TargetInvocationException.
				TargetInvocationException refused = Assert.Throws<TargetInvocationException>(() => property.SetValue(options, empty));
				Assert.IsType<ArgumentNullException>(refused.InnerException);
			}
			// A refused set leaves the value that was stored earlier.
			Assert.Equal("value", property.GetValue(options));
		}
	}
}
