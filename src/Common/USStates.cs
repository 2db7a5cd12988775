/*
 * Pairs each postal abbreviation with its name for the fifty US states plus the District of
 * Columbia, kept in one static list built when USStates is first used. ListOfStates hands out that
 * list typed as IEnumerable, so callers enumerate it rather than index it. The entries run in
 * alphabetical order of name, and each abbreviation and name appears once.
 */
using System.Collections.Generic;

namespace DorraLio.Common
{
    /// <summary>
    /// A US state: its postal abbreviation and its name.
    /// </summary>
    public class State
    {
        /// <summary>
        /// Two-letter postal code such as "CA"; the constructor stores it exactly as given, with no
        /// case change or check.
        /// </summary>
        public string Abbreviations { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Both arguments are stored as passed, so a null or empty value is accepted.
        /// </summary>
        public State(string abbreviations, string name)
        {
            Abbreviations = abbreviations;
            Name = name;
        }
    }

    /// <summary>
    /// The US states (and the District of Columbia), to name the showrooms' state tabs and match a searched state name.
    /// </summary>
    public static class USStates
    {
        private static readonly List<State> states = new List<State>
        {
            new State("AL", "Alabama"), new State("AK", "Alaska"), new State("AZ", "Arizona"), new State("AR", "Arkansas"),
            new State("CA", "California"), new State("CO", "Colorado"), new State("CT", "Connecticut"), new State("DE", "Delaware"),
            new State("DC", "District of Columbia"), new State("FL", "Florida"), new State("GA", "Georgia"), new State("HI", "Hawaii"),
            new State("ID", "Idaho"), new State("IL", "Illinois"), new State("IN", "Indiana"), new State("IA", "Iowa"),
            new State("KS", "Kansas"), new State("KY", "Kentucky"), new State("LA", "Louisiana"), new State("ME", "Maine"),
            new State("MD", "Maryland"), new State("MA", "Massachusetts"), new State("MI", "Michigan"), new State("MN", "Minnesota"),
            new State("MS", "Mississippi"), new State("MO", "Missouri"), new State("MT", "Montana"), new State("NE", "Nebraska"),
            new State("NV", "Nevada"), new State("NH", "New Hampshire"), new State("NJ", "New Jersey"), new State("NM", "New Mexico"),
            new State("NY", "New York"), new State("NC", "North Carolina"), new State("ND", "North Dakota"), new State("OH", "Ohio"),
            new State("OK", "Oklahoma"), new State("OR", "Oregon"), new State("PA", "Pennsylvania"), new State("RI", "Rhode Island"),
            new State("SC", "South Carolina"), new State("SD", "South Dakota"), new State("TN", "Tennessee"), new State("TX", "Texas"),
            new State("UT", "Utah"), new State("VT", "Vermont"), new State("VA", "Virginia"), new State("WA", "Washington"),
            new State("WV", "West Virginia"), new State("WI", "Wisconsin"), new State("WY", "Wyoming")
        };

        /// <summary>
        /// Returns the shared list itself, not a copy, so every call yields the same 51 State
        /// objects in the same order.
        /// </summary>
        public static IEnumerable<State> ListOfStates()
        {
            return states;
        }
    }
}
