namespace BrasaTec.STP.STPFileValidation
{
    /// <summary>One fault found in a payroll event file.</summary>
    public class STPFileValidationError
    {
        public int LineNumber { get; set; }
        public int LinePosition { get; set; }
        /// <summary>Short text of the fault.</summary>
        public string Description { get; set; }
        /// <summary>The fault with the value or rule behind it.</summary>
        public string LongDescription { get; set; }
        /// <summary>The part of the file: PAYEVNT (employer) or PAYEVNTEMP (employee).</summary>
        public string Location { get; set; }
        /// <summary>The path of the element at fault.</summary>
        public string ErrorLocation { get; set; }
    }
}
