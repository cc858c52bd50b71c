-- Tables that several parts' schema files extend (each adds its columns with ADD COLUMN IF NOT EXISTS).
CREATE TABLE IF NOT EXISTS tenant (
  tent_tenantId INT PRIMARY KEY,
  tent_Timezone VARCHAR(100) NULL
);
