/*
 * Vocabulary entry that adds a numeric identifier to the word pair and example held by
 * SimpleEntry.
 */
using System;

namespace TeachMe.Application.Data {
    public class Entry : SimpleEntry {
        public Int32 Id { get; private set; }

        public Entry(Int32 id, String from, String to, String example) : base(from, to, example) {
            this.Id = id;
        }
    }
}
