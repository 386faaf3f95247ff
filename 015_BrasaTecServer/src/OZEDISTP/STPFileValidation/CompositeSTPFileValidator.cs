using System;
using System.Collections.Generic;

namespace BrasaTec.STP.STPFileValidation
{
    /// <summary>
    /// Runs the schema check and then, on a file the schema accepts, the rules. Errors holds what
    /// the checks found, in order.
    /// </summary>
    public abstract class CompositeSTPFileValidator : ISTPFileValidator
    {
        private readonly ISTPFileValidator[] _validators;

        protected CompositeSTPFileValidator(string payevntXsdName, string payevntempXsdName, bool isUpdate)
        {
            _validators = new ISTPFileValidator[]
            {
                new STPSchemaFileValidator(payevntXsdName, payevntempXsdName),
                new STPRulesFileValidator(isUpdate)
            };
        }

        public List<STPFileValidationError> Errors { get; } = new List<STPFileValidationError>();

        public bool Validate(byte[] fileData, DateTime created)
        {
            Errors.Clear();
            foreach (var validator in _validators)
            {
                if (!validator.Validate(fileData, created))
                {
                    Errors.AddRange(validator.Errors);
                    break;
                }
            }
            return Errors.Count == 0;
        }
    }

    /// <summary>Payroll event files of the 2018 schemas (latest revision 2018.01.01).</summary>
    public class CompositeSTPFileValidator2018 : CompositeSTPFileValidator
    {
        public CompositeSTPFileValidator2018(bool isUpdate)
            : base("ato.payevnt.0003.2018.01.01.xsd", "ato.payevntemp.0003.2018.01.01.xsd", isUpdate)
        {
        }
    }

    /// <summary>Payroll event files of the 2020 schemas (latest revision 2020.01.01).</summary>
    public class CompositeSTPFileValidator2020 : CompositeSTPFileValidator
    {
        public CompositeSTPFileValidator2020(bool isUpdate)
            : base("ato.payevnt.0004.2020.01.01.xsd", "ato.payevntemp.0004.2020.01.01.xsd", isUpdate)
        {
        }
    }
}
