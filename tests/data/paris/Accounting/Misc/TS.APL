AP Accounts Payable
JC Job Cost
GL General Ledger
