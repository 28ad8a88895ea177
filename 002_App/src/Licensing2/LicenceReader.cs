/*
 * Reads a licence XML file and turns each licence element into a PackageSpec. LoadLicences checks
 * that the file exists, loads it without resolving external resources, and runs signature steps in
 * modes 1 and 2, storing their result in ExpiryDate. It then passes the document to ParseLicences.
 * ParseLicences finds the licence nodes, filters them, checks each count against maxCount and the
 * validator, and calls FillLicence for accepted nodes. FillLicence copies attributes into the
 * spec, verifies payment data through the verifier and adds child specs for extra products. Errors
 * are logged instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using AHp4PcbeypkZq58QQ1G;
using App.Licensing2;
using ckTrGqbNTB8oHo0rFQx;
using Ds41ngba7suTu9MQIK5;
using EmKEL9b7HnLgeZAbksw;
using iPLjlwmXVQldQ2cT1Vp;
using kqYiYYmPJ8JYacKhMrD;
using Licensing;
using R7eTS2rGnuPqOqoOr5;
using Sb8FE5bVGHjK4HJ0Xtv;
using XBqvinbKmKru6UHQnxU;
using XPRZ3xbPphfi2fOYBaD;

namespace Licensing2
{
	internal class LicenceReader
	{
		/// <summary>
		/// Returns null when the file is missing or when any step throws. Only a mode of 1 or 2
		/// runs the signature steps and updates ExpiryDate.
		/// </summary>
		internal List<PackageSpec> LoadLicences(string path, int mode, int maxCount, Agw1Bub48jW6GDqI8RM verifier)
		{
			List<PackageSpec> list = null;
			SignatureBuilder signatureBuilder = new SignatureBuilder(this.logger);
			try
			{
				if (!File.Exists(path))
				{
					this.logger?.F3t38CUoCV(-1, TokenStore.ResourceStrings.llb1oBoAR7(7780) + path + TokenStore.ResourceStrings.llb1oBoAR7(7802));
				}
				else
				{
					XmlDocument xmlDocument = new XmlDocument();
					// With a null resolver, Load does not fetch external DTDs or entities that the
					// file refers to.
					xmlDocument.XmlResolver = null;
					xmlDocument.Load(path);
					// Modes 1 and 2 differ only in the third argument passed to P8yYzcRmi3. Any
					// other mode goes straight to parsing.
					switch (mode)
					{
						case 1:
							signatureBuilder.TSQYg9kakh(xmlDocument);
							signatureBuilder.uFMYNiC0Fk(xmlDocument, path, "");
							this.ExpiryDate = signatureBuilder.P8yYzcRmi3(xmlDocument, path, "");
							break;
						case 2:
							signatureBuilder.TSQYg9kakh(xmlDocument);
							signatureBuilder.uFMYNiC0Fk(xmlDocument, path, "");
							this.ExpiryDate = signatureBuilder.P8yYzcRmi3(xmlDocument, path, TokenStore.ResourceStrings.llb1oBoAR7(7808));
							break;
					}
					// This is reached only if every signature step returned without throwing.
					// Otherwise the catch below logs the error and null is returned.
					list = this.ParseLicences(xmlDocument, mode, maxCount, verifier);
				}
			}
			catch (Exception ex)
			{
				this.logger?.F3t38CUoCV(1032, TokenStore.ResourceStrings.llb1oBoAR7(1048) + ex.Message);
			}
			return list;
		}

		/// <summary>
		/// The outer while(true) runs once and ends at the final break. If an exception stops the
		/// loop partway, the specs already added are still returned.
		/// </summary>
		internal List<PackageSpec> ParseLicences(XmlDocument document, int mode, int maxCount, Agw1Bub48jW6GDqI8RM verifier)
		{
			List<PackageSpec> list = new List<PackageSpec>();
			try
			{
				try
				{
					while (true)
					{
						XmlNodeList licenceNodes = null;
						// Nodes are read from the root when the root is Licences, or from a nested
						// Licences element under the zEGPV6EQAe root. Any other root leaves
						// licenceNodes null, and the result is an empty list.
						if (document.DocumentElement.Name.Equals(bmpxOub2h5uHGPDPItV.Licences))
						{
							licenceNodes = document.DocumentElement.SelectNodes(bmpxOub2h5uHGPDPItV.j9nP8PAy4q());
						}
						else if (document.DocumentElement.Name.Equals(bmpxOub2h5uHGPDPItV.zEGPV6EQAe()))
						{
							XmlNode licencesNode = document.DocumentElement.SelectSingleNode(bmpxOub2h5uHGPDPItV.Licences);
							if (licencesNode != null)
							{
								licenceNodes = licencesNode.SelectNodes(bmpxOub2h5uHGPDPItV.j9nP8PAy4q());
							}
							else
							{
								this.logger?.F3t38CUoCV(1042, TokenStore.ResourceStrings.llb1oBoAR7(7780) + bmpxOub2h5uHGPDPItV.Licences + TokenStore.ResourceStrings.llb1oBoAR7(7802));
							}
						}
						this.logger?.F3t38CUoCV(1041, TokenStore.ResourceStrings.llb1oBoAR7(7818) + ((licenceNodes != null) ? licenceNodes.Count.ToString() : TokenStore.ResourceStrings.llb1oBoAR7(1628)));
						if (licenceNodes != null)
						{
							int index = 0;
							while (index < licenceNodes.Count)
							{
								XmlNode node = licenceNodes[index];
								// This loop is used as a block that break leaves to skip the
								// current node; index++ still runs afterwards.
								while (true)
								{
									LicenceReader.ProductMatcher matcher = new LicenceReader.ProductMatcher();
									if (mode == 3)
									{
										// In mode 3, only nodes whose Type equals PFpYCBZKIB are
										// kept. A node without Type throws here, and the outer
										// catch then ends parsing for all remaining nodes.
										string value = node.Attributes[LicenseInfo.LicenseDetails.Type].Value;
										if (!value.Equals(PackageKind.PFpYCBZKIB()))
										{
											break;
										}
									}
									if (!this.HasLicenseEmail(node))
									{
										break;
									}
									// The count is 1 when the attribute is absent and 0 when it
									// cannot be parsed.
									int count = 1;
									try
									{
										if (node.Attributes[LicenseInfo.LicenseDetails.Company] != null)
										{
											count = int.Parse(node.Attributes[LicenseInfo.LicenseDetails.Company].Value);
										}
									}
									catch
									{
										count = 0;
									}
									matcher.Product = new PackageSpec();
									matcher.Product.ProdName = this.GetAttributeValue(node, LicenseInfo.LicenseDetails.Name);
									if (matcher.Product.ProdName.Length == 0)
									{
										matcher.Product.ProdName = ResourceLookup.tyiFKsG9OU();
									}
									bool valid = false;
									int withinLimit;
									// For example, a count of 5 with maxCount 3 gives withinLimit
									// 0. The spec is then flagged and given a message, and the
									// validator is not called.
									if (count > maxCount)
									{
										withinLimit = 0;
									}
									else
									{
										withinLimit = 1;
									}
									bool isWithinLimit = withinLimit != 0;
									if (!isWithinLimit)
									{
										matcher.Product.CSMPjgn2eg |= PackageSpec.EYL4Te10QO();
										matcher.Product.Message = ResourceLookup.kmLko9DC0J();
										this.logger?.F3t38CUoCV(1044, TokenStore.ResourceStrings.llb1oBoAR7(7826));
									}
									else
									{
										valid = this.licenceValidator.fZbYnJsM1E(node, count);
										if (!valid)
										{
											matcher.Product.CSMPjgn2eg |= PackageSpec.EYL4Te10QO();
											matcher.Product.Message = ResourceLookup.Xd1Fq4nn32();
										}
									}
									// Valid specs are added only if no spec already in the list
									// has the same owner, so the first one per owner is kept.
									// Invalid specs are always added, carrying their flag and
									// message.
									if (valid)
									{
										this.FillLicence(matcher.Product, node, verifier);
										// This comparison happens after FillLicence, because that
										// method sets the owner that MatchesProduct compares.
										if (list.Find(new Predicate<PackageSpec>(matcher.MatchesProduct)) == null)
										{
											list.Add(matcher.Product);
										}
									}
									else
									{
										list.Add(matcher.Product);
									}
									break;
								}
								index++;
							}
						}
						break;
					}
				}
				catch (Exception ex)
				{
					this.logger?.F3t38CUoCV(1031, TokenStore.ResourceStrings.llb1oBoAR7(1048) + ex.Message);
				}
			}
			catch (Exception ex2)
			{
				this.logger?.F3t38CUoCV(1032, TokenStore.ResourceStrings.llb1oBoAR7(1048) + ex2.Message);
			}
			return list;
		}

		/// <summary>
		/// Returns true only when the attribute exists and is non-empty. Any exception gives false.
		/// </summary>
		private bool HasLicenseEmail(XmlNode node)
		{
			bool result = false;
			try
			{
				result = (node.Attributes[LicenseInfo.LicenseDetails.GetLicenseEmail()] != null && node.Attributes[LicenseInfo.LicenseDetails.GetLicenseEmail()].Value.Length > 0);
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Returns an empty string when the attribute is missing or the lookup throws, so callers
		/// can test Length directly.
		/// </summary>
		internal string GetAttributeValue(XmlNode node, string attributeName)
		{
			string result = "";
			try
			{
				if (node.Attributes[attributeName] != null)
				{
					result = node.Attributes[attributeName].Value;
				}
			}
			catch
			{
			}
			return result;
		}

		internal void FillLicence(PackageSpec spec, XmlNode node, Agw1Bub48jW6GDqI8RM verifier)
		{
			string section = this.GetAttributeValue(node, LicenseInfo.LicenseDetails.xGmxMKpbYF());
			if (section.Length > 0)
			{
				spec.bsOPPLZeFU(section);
			}
			string typeText = this.GetAttributeValue(node, LicenseInfo.LicenseDetails.Type);
			if (typeText.Length == 0)
			{
				typeText = TokenStore.ResourceStrings.llb1oBoAR7(7882);
			}
			// An empty Type falls back to a default resource string before it is converted to a
			// quota.
			spec.SetQuota(PackageKind.O8KXpBGxvp(typeText));
			string tierText = this.GetAttributeValue(node, LicenseInfo.LicenseDetails.RegistrationTime);
			if (tierText.Length > 0)
			{
				try
				{
					spec.Tier = int.Parse(tierText);
				}
				catch
				{
				}
			}
			spec.SetOwner(this.GetAttributeValue(node, LicenseInfo.LicenseDetails.LicenseName));
			spec.SetSignature(this.GetAttributeValue(node, LicenseInfo.LicenseDetails.GetLicenseKey()));
			// An explicit Users attribute takes priority; if it cannot be parsed, the value stays
			// 0. Without the attribute, Net and Multiple give 0, Freeware and oFEXawH0SJ give -1,
			// and every other quota gives 1.
			int users = 0;
			string usersText = this.GetAttributeValue(node, LicenseInfo.LicenseDetails.Users);
			if (usersText.Length > 0)
			{
				try
				{
					users = int.Parse(usersText);
				}
				catch
				{
				}
			}
			else if (spec.Quota == PackageKind.Net)
			{
				users = 0;
			}
			else if (spec.Quota == PackageKind.Freeware || spec.Quota == PackageKind.oFEXawH0SJ())
			{
				users = -1;
			}
			else if (spec.Quota == PackageKind.Multiple)
			{
				users = 0;
			}
			else
			{
				users = 1;
			}
			spec.LicUsers = users;
			string daysText = this.GetAttributeValue(node, LicenseInfo.LicenseDetails.Days);
			if (daysText.Length > 0)
			{
				try
				{
					spec.Days = int.Parse(daysText);
				}
				catch
				{
				}
			}
			// A negative Days value on an iYrXyIOy7n quota is replaced with 30.
			if (spec.Days < 0 && spec.Quota == PackageKind.iYrXyIOy7n())
			{
				spec.Days = 30;
			}
			spec.Date = this.GetAttributeValue(node, LicenseInfo.LicenseDetails.Date);
			string dateText = this.GetAttributeValue(node, LicenseInfo.LicenseDetails.GetLicenseTier());
			if (dateText != "")
			{
				try
				{
					// Parsing uses a fixed culture, so the result does not depend on the machine's
					// settings. A parse failure leaves the expiry date unset.
					spec.SetExpiryDate(DateTime.Parse(dateText, CultureInfo.CreateSpecificCulture(TokenStore.ResourceStrings.llb1oBoAR7(7898))));
				}
				catch
				{
				}
			}
			dateText = this.GetAttributeValue(node, LicenseInfo.LicenseDetails.GetLicenseSeats());
			if (dateText != "")
			{
				try
				{
					spec.DVqGREWFUS(DateTime.Parse(dateText, CultureInfo.CreateSpecificCulture(TokenStore.ResourceStrings.llb1oBoAR7(7898))));
				}
				catch
				{
				}
			}
			try
			{
				// If Company is empty or not numeric, Co keeps its previous value.
				spec.Co = int.Parse(this.GetAttributeValue(node, LicenseInfo.LicenseDetails.Company));
			}
			catch
			{
			}
			spec.FP = this.GetAttributeValue(node, LicenseInfo.LicenseDetails.FirstPayment);
			spec.FPS = this.GetAttributeValue(node, LicenseInfo.LicenseDetails.FPS);
			spec.RpWP3YqmN4(this.GetAttributeValue(node, LicenseInfo.LicenseDetails.GetLicenseExpiry()));
			spec.PWt4v9bDnS(true);
			// Entry 0 of the decoded product data fills this spec. Entries 1 to productCount-1
			// become child specs in the loop below.
			byte[] products = this.productReader.taNX2K0GOJ(this.GetAttributeValue(node, LicenseInfo.LicenseDetails.Products));
			uint productCount = this.productReader.Q74XjgKfEf(products);
			this.productReader.ujOX7b0ux1(products, 0, spec);
			string fpsText = this.GetAttributeValue(node, LicenseInfo.LicenseDetails.FPS);
			string fpText = this.GetAttributeValue(node, LicenseInfo.LicenseDetails.FirstPayment);
			// Verification is skipped when FPS is empty or equals wJDow9yg9o. With d1motYFh0s, the
			// single FP value is checked in mode 0. With wpyoJsnY6O, FP is split into entries and
			// checked in mode 1, 3 or 2, depending on the quota. G6CoyyDHxL passes without a
			// check, and any other value fails.
			if (fpsText.Length > 0 && !fpsText.Equals(ValueSource.IdtRrbbdT7gdb7Wv4RX.wJDow9yg9o()))
			{
				bool verified = true;
				if (fpsText.Equals(ValueSource.IdtRrbbdT7gdb7Wv4RX.d1motYFh0s()))
				{
					verified = false;
					if (fpText != null)
					{
						verified = verifier.wLbZT3hIxu(new List<string> { fpText }, 0);
						spec.STePd3Ra4i(fpText);
					}
				}
				else if (fpsText.Equals(ValueSource.IdtRrbbdT7gdb7Wv4RX.wpyoJsnY6O()))
				{
					List<string> entries = new List<string>();
					GFJJRpbutb1td4BbnNy.dgj4u4RDjh(fpText, ref entries);
					if (spec.Quota == PackageKind.iYrXyIOy7n())
					{
						verified = verifier.wLbZT3hIxu(entries, 1);
					}
					else if (spec.Quota == PackageKind.oFEXawH0SJ())
					{
						verified = verifier.wLbZT3hIxu(entries, 3);
					}
					else
					{
						verified = verifier.wLbZT3hIxu(entries, 2);
					}
				}
				else if (!fpsText.Equals(ValueSource.IdtRrbbdT7gdb7Wv4RX.G6CoyyDHxL()))
				{
					verified = false;
				}
				// A failed check adds the b3t4qY2Mir flag alongside any flags already set, and
				// replaces the message.
				if (!verified)
				{
					spec.CSMPjgn2eg |= PackageSpec.b3t4qY2Mir();
					spec.Message = ResourceLookup.ObtFEDaZ09();
				}
			}
			// For example, a productCount of 3 creates children for entries 1 and 2. Each child
			// copies the quota, user count and flags, so a failed verification above also marks
			// every child.
			for (int index = 1; index < productCount; index++)
			{
				PackageSpec product = new PackageSpec();
				spec.kRYP21Ow6i.Add(product);
				this.productReader.ujOX7b0ux1(products, index, product);
				product.SetQuota(spec.GetQuota());
				product.LicUsers = spec.LicUsers;
				product.CSMPjgn2eg = spec.CSMPjgn2eg;
			}
		}

		/// <summary>
		/// May be null; every call goes through ?. so that logging is optional.
		/// </summary>
		private ILogger logger;

		/// <summary>
		/// Set only by LoadLicences in modes 1 and 2.
		/// </summary>
		internal DateTime ExpiryDate;

		private w2YmnqbgSpEeCgIGs2W licenceValidator;

		private Swd0RHbwYk1aTmLQNeU productReader;

		/// <summary>
		/// Holds the spec for the node being processed, so that MatchesProduct can be passed to
		/// List.Find as a predicate that compares owners.
		/// </summary>
		private sealed class ProductMatcher
		{
			public ProductMatcher()
			{
			}

			internal bool MatchesProduct(PackageSpec candidate)
			{
				return candidate.GetOwner() == this.Product.GetOwner();
			}

			public PackageSpec Product;
		}
	}
}
