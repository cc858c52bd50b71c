-- Billing extras of 004/006 ClsMemberBilling and purchase (issue 32).

-- The contract master (the one table of contract masters) also keeps the start-day threshold up to
-- which a contract's first bill covers the month.
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS PercentageOf_Days_ForInstallment INT NOT NULL DEFAULT 0;
