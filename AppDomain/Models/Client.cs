/*
 * SQLite row holding one client's display switches, home menu layout, registration and country
 * ids, and contact details. ToString returns ClientName, so anything that formats a Client as text
 * shows its name.
 */
using System;
using SQLite;

namespace AppDomain.Models
{
    public class Client
	{
	    [PrimaryKey, AutoIncrement]
	    public int ID { get; set; }
	    public string ClientName { get; set; }
	    public bool ShowPoints { get; set; }
	    public bool ShowDonationsFilter { get; set; }
	    public bool ShowRewardsFilter { get; set; }
	    public bool ShowBarCodeSwitch { get; set; }
	    public int CompetitionTypeId { get; set; }
	    public int MaxCompetitions { get; set; }
	    public int HomeMenuRows { get; set; }
	    public int HomeMenuRowItems { get; set; }
	    public bool ShowFilterAllText { get; set; }
	    public string DeviceTypeIds { get; set; }
	    /// <summary>
	    /// Nullable, so a stored row can leave this unset as distinct from false.
	    /// </summary>
	    public bool? VirtualOn { get; set; }
        public int RegistrationTypeId { get; set; }
	    public string TAndCLink { get; set; }
        public int CountryId { get; set; }
	    public string OpeningHours { get; set; }
	    public string ContactNumber { get; set; }
	    public string EmailAddress { get; set; }
	    public string Website { get; set; }
	    public string Address { get; set; }



	    public override string ToString()
	    {
	        return ClientName;
	    }
    }
}
