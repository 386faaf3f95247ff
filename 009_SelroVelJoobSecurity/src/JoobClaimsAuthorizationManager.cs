/*
 * Authorizes a resource and action request against XML-defined claims policies, falling back to
 * SatisfyImports. Each policy node is parsed by PolicyReader into an expression tree over an
 * IClaimsPrincipal, compiled to a delegate and stored under its ResourceAction key. The policy
 * table and reader are static, so every instance sees the policies loaded through any instance's
 * XML constructor, while each instance keeps its own SatisfyImports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.IdentityModel.Claims;
using SelroVel.Joob.Extensions;
using System.IO;
using System.Xml;

namespace SelroVel.Joob.Security {
	public class JoobClaimsAuthorizationManager : ClaimsAuthorizationManager {
		public JoobClaimsAuthorizationManager(object xmlElement) {
			LoadPolicies(xmlElement as XmlNodeList);
		}

		public JoobClaimsAuthorizationManager() {
		}

		/// <summary>
		/// Each node is re-read from its own OuterXml so the reader starts at that node, and its
		/// resource and action attributes form the key. A later node with the same pair replaces
		/// the earlier policy.
		/// </summary>
		private static void LoadPolicies(XmlNodeList nodes) {
			foreach (XmlNode node in nodes) {
				using (var sr = new StringReader(node.OuterXml)) {
					using (var rdr = XmlDictionaryReader
						.CreateDictionaryReader(XmlReader.Create(sr))) {
						rdr.MoveToContent();

						string resourceName = rdr.GetAttribute("resource");
						string actionName = rdr.GetAttribute("action");

						var ep = _policyReader.ReadPolicy(rdr);
						var policy = ep.Compile();
						_policies[new ResourceAction(resourceName, actionName)] =
							policy;
					}
				}
			}
		}

		/// <summary>
		/// Only the first resource claim and the first action claim are used, and First throws if
		/// either collection is empty. Access is granted when a stored policy for the pair returns
		/// true; otherwise SatisfyImports decides, and its flag is true only when no XML policies
		/// were loaded.
		/// </summary>
		public override bool CheckAccess(AuthorizationContext pec) {
			string resourceName = pec.Resource.First().Value;
			string actionName = pec.Action.First().Value;
			var r = new ResourceAction(resourceName, actionName);

			bool allowWindows = (_policies.Count == 0);

			return (_policies.ContainsKey(r) && _policies[r](pec.Principal)) ||
			       _imports.IsUserAuthorized(resourceName,
			                                 actionName,
			                                 pec.Principal,
			                                 allowWindows);
		}

		/// <summary>
		/// Dictionary key compared ordinally. Equal pairs give equal concatenations and so equal
		/// hashes.
		/// </summary>
		private class ResourceAction {
			public string Resource;
			public string Action;

			public override bool Equals(object obj) {
				var r = obj as ResourceAction;
				if (r != null) {
					return (string.CompareOrdinal(r.Resource, Resource) == 0)
					       &&
					       (string.CompareOrdinal(r.Action, Action) == 0);
				}
				return base.Equals(obj);
			}

			public override int GetHashCode() {
				return (Resource + Action).GetHashCode();
			}

			public ResourceAction(string resource, string action) {
				if (string.IsNullOrEmpty(resource))
					throw new ArgumentNullException("resource");

				Resource = resource;
				Action = action;
			}
		}

		/// <summary>
		/// Reads a policy written in xml.
		/// Supports and, or and claim elements. Returns a LINQ expression tree.
		/// </summary>
		private class PolicyReader {
			/// <summary>
			/// Returned for any unrecognized element, so that subtree always denies.
			/// </summary>
			private static readonly
				Expression<Func<IClaimsPrincipal, bool>> DefaultPolicy =
					icp => false;

			public PolicyReader() {
			}

			/// <summary>
			/// The reader must sit on a policy element with one child expression, such as policy
			/// &gt; and &gt; (claim, claim), and it reads through the end tag. subject is the one
			/// parameter that all and/or lambdas share.
			/// </summary>
			public Expression<Func<IClaimsPrincipal, bool>>
				ReadPolicy(XmlDictionaryReader rdr) {
				if (rdr.Name != "policy")
					throw new
						InvalidOperationException
						("Invalid policy document");

				rdr.Read();
				var subject =
					Expression.Parameter(typeof (IClaimsPrincipal), "subject");
				var policy = ReadNode(rdr, subject);
				rdr.ReadEndElement();

				return policy;
			}

			private
				Expression<Func<IClaimsPrincipal, bool>>
				ReadNode(XmlDictionaryReader rdr,
				         ParameterExpression subject) {
				if (!rdr.IsStartElement())
					throw new
						InvalidOperationException
						("Invalid Policy format.");

				switch (rdr.Name) {
					case "and":
						return ReadAnd(rdr, subject);
					case "or":
						return ReadOr(rdr, subject);
					case "claim":
						return ReadClaim(rdr);
					default:
						return DefaultPolicy;
				}
			}

			private delegate
				bool HasClaimDelegate
				    (IClaimsPrincipal p,
				     string claimType,
				     string claimValue);

			/// <summary>
			/// True when any identity holds a claim whose type and value equal the given strings
			/// exactly and whose value type is the XML Schema string type.
			/// </summary>
			private static HasClaimDelegate HasClaim =
				(p,
				 claimType,
				 claimValue) =>
				p.Identities.Any(s =>
				                 s.Claims.Any(c =>
				                              c.ClaimType == claimType &&
				                              c.ValueType ==
				                              "http://www.w3.org/2001/XMLSchema#string" &&
				                              c.Value == claimValue));

			/// <summary>
			/// The attribute values are captured when the policy is read, so they are fixed in the
			/// compiled delegate. Read then steps past the claim element, which is expected to be
			/// empty.
			/// </summary>
			private static
				Expression<Func<IClaimsPrincipal, bool>>
				ReadClaim(XmlDictionaryReader rdr) {
				var claimType = rdr.GetAttribute("claimType");
				var claimValue = rdr.GetAttribute("claimValue");
				Expression<Func<IClaimsPrincipal, bool>> result =
					icp => HasClaim(icp, claimType, claimValue);

				rdr.Read();
				return result;
			}

			/// <summary>
			/// Reads exactly two child nodes and joins them with a short-circuit OR, invoking each
			/// child lambda on the shared subject. For example, &lt;or&gt;&lt;claim A/&gt;&lt;claim
			/// B/&gt;&lt;/or&gt; becomes subject =&gt; A(subject) || B(subject); more alternatives
			/// need nested or elements.
			/// </summary>
			private
				Expression<Func<IClaimsPrincipal, bool>>
				ReadOr(XmlDictionaryReader rdr, ParameterExpression subject) {
				rdr.Read();
				var result = Expression.OrElse(Expression.Invoke(ReadNode(rdr,
				                                                           subject),
				                                                  subject),
				                               Expression.Invoke(ReadNode(rdr, subject),
				                                                 subject));
				rdr.ReadEndElement();

				return
					Expression.Lambda<Func<IClaimsPrincipal, bool>>(result, subject);
			}

			/// <summary>
			/// Same shape as ReadOr but with AndAlso: both children must hold, and the second is
			/// skipped once the first is false.
			/// </summary>
			private
				Expression<Func<IClaimsPrincipal, bool>>
				ReadAnd(XmlDictionaryReader rdr, ParameterExpression subject) {
				rdr.Read();
				var result = Expression.AndAlso(Expression.Invoke(ReadNode(rdr,
				                                                            subject),
				                                                   subject),
				                                Expression.Invoke(ReadNode(rdr, subject),
				                                                  subject));
				rdr.ReadEndElement();

				return
					Expression.Lambda<Func<IClaimsPrincipal, bool>>(result, subject);
			}
		}

		private static readonly
			Dictionary<ResourceAction, Func<IClaimsPrincipal, bool>> _policies =
				new
					Dictionary
					<ResourceAction, Func<IClaimsPrincipal, bool>> ();

		private static readonly PolicyReader _policyReader = new PolicyReader();

		private readonly SatisfyImports _imports = new SatisfyImports();
	}
}
