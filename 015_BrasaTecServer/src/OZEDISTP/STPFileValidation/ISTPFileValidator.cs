using System;
using System.Collections.Generic;

namespace BrasaTec.STP.STPFileValidation
{
    /// <summary>One check of a payroll event file; Validate fills Errors and returns true when it is empty.</summary>
    public interface ISTPFileValidator
    {
        List<STPFileValidationError> Errors { get; }
        bool Validate(byte[] fileData, DateTime created);
    }
}
