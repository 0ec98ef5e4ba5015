using Domain.Models;
using System;

namespace Domain.License
{
    public class LicenseCheckResultArgs : EventArgs
    {
        public bool IsSucessful { get; set; }

        public LicenseActInitiator ActionBy { get; set; }

        public LicenseInfo LicenseResult { get; set; }
    }
}
