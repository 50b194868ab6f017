/*
 * Result holder pairing a success flag and a message with a list of competitions. The list starts
 * empty, so callers can iterate it without a null check unless null is assigned.
 */
using System;
using System.Collections.Generic;

namespace AppDomain.Models
{
    public class CompetitionsInfo
    {
        bool success;
        string _message;
        private List<Competition> _competitions = new List<Competition>();

        public bool Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
            }
        }

        public List<Competition> Competitions { get => _competitions; set => _competitions = value; }
    }
}
