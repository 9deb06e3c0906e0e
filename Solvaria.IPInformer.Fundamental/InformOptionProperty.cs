/*
 * Stores five text settings (receiver and sender addresses, an SMTP server address, a user name
 * and a password string), each checked on assignment. Every setter applies the same rule: null,
 * empty or whitespace-only input throws ArgumentNullException, and any other value is stored
 * trimmed.
 */
using System;

namespace Solvaria.IPInformer.Fundamental
{
    public class InformOptionProperty : PropertyBase
    {
        /// <summary>
        /// Starts as String.Empty, so an unassigned setting reads back as empty rather than null,
        /// even though the setter never accepts empty.
        /// </summary>
        private string _receiverInbox = String.Empty;
        public string ReceiverInbox
        {
            get
            {
                return _receiverInbox;
            }
            set
            {
                // The Trim check catches whitespace-only input: "   " passes IsNullOrEmpty but
                // trims to empty and throws. Null is caught first, so Trim never runs on null.
                if (String.IsNullOrEmpty(value) || String.IsNullOrEmpty(value.Trim()))
                {
                    throw new ArgumentNullException("Receiver's inbox address is empty.");
                }
                // Stores the trimmed form, e.g. " smtp.host " becomes "smtp.host", so the getter
                // may not return exactly what was assigned.
                _receiverInbox = value.Trim();
            }
        }
        private string _smtpServerAddress = String.Empty;
        public string SmtpServerAddress
        {
            get
            {
                return _smtpServerAddress;
            }
            set
            {
                if (String.IsNullOrEmpty(value) || String.IsNullOrEmpty(value.Trim()))
                {
                    throw new ArgumentNullException("SMTP server address is empty.");
                }
                _smtpServerAddress = value.Trim();
            }
        }
        private string _userName = String.Empty;
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                if (String.IsNullOrEmpty(value) || String.IsNullOrEmpty(value.Trim()))
                {
                    throw new ArgumentNullException("User's name is empty.");
                }
                _userName = value.Trim();
            }
        }
        /// <summary>
        /// The setter only trims the value and applies no encryption itself.
        /// </summary>
        private string _encryptedPassword = String.Empty;
        public string EncryptedPassword
        {
            get
            {
                return _encryptedPassword;
            }
            set
            {
                if (String.IsNullOrEmpty(value) || String.IsNullOrEmpty(value.Trim()))
                {
                    throw new ArgumentNullException("Password is empty.");
                }
                _encryptedPassword = value.Trim();
            }
        }
        private string _senderOutbox = String.Empty;
        public string SenderOutbox
        {
            get
            {
                return _senderOutbox;
            }
            set
            {
                if (String.IsNullOrEmpty(value) || String.IsNullOrEmpty(value.Trim()))
                {
                    throw new ArgumentNullException("Sender's outbox address is empty.");
                }
                _senderOutbox = value.Trim();
            }
        }
    }
}
